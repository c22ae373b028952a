// Stand-in for Ookii.Dialogs.Wpf.VistaFolderBrowserDialog of the Ookii.Dialogs.Wpf package: hands
// the folder choice on to Windows Forms' FolderBrowserDialog.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Kept for the callers; Windows Forms' dialog always shows the description above its tree.
        /// </summary>
        public bool UseDescriptionForTitle { get; set; }

        public string SelectedPath { get; set; } = string.Empty;

        public bool ShowNewFolderButton { get; set; } = true;

        public bool? ShowDialog()
        {
            using var dialog = new FolderBrowserDialog
            {
                Description = Description,
                SelectedPath = SelectedPath,
                ShowNewFolderButton = ShowNewFolderButton
            };

            bool result = dialog.ShowDialog() == DialogResult.OK;
            if (result)
            {
                SelectedPath = dialog.SelectedPath;
            }

            return result;
        }
    }
}
