/*
 * Code-behind for a user control that builds its XAML-defined content and, on a preview
 * right-button press, selects all text in the text box that raised it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Brivavel.Most.Settings.Information
{
    public partial class View : System.Windows.Controls.UserControl
    {
        public View()
        {
            InitializeComponent();
        }

        void OnPreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox)?.SelectAll();
        }
    }
}
