/*
 * Adds clients to the client collection in Model, either by scanning the install paths Talritra
 * lists or from a folder the user picks. Model must be set before either command runs and is
 * cleared on Dispose. Both commands go through Factory.Model.Client.Add, so a folder already known
 * is not added twice.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Path = Talritra.Factory.Path;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Engine.Factory.Model;
using Resources = Talritra.Resources;

namespace Brivavel.Most.Engine.Handler.Model
{
    public class AppendClient : Talritra.Application.Handler.WindowHandler
    {
        /// <summary>
        /// Static, so the last chosen folder is shared by all instances and preselected in the next
        /// dialog.
        /// </summary>
        protected static string PreviousPath = string.Empty;

        public AppendClient()
        {
            Bindings = new System.Collections.Generic.List<CommandBinding>
            {
                new CommandBinding(Commands.AutoDetectClientsCommand, OnAutoDetectClients),
                new CommandBinding(Commands.AppendClientCommand, OnAppendClient)
            };
        }

        public override void Dispose()
        {
            Model = null;

            base.Dispose();
        }

        public Brivavel.Most.Engine.Model.Clients Model { get; set; }

        private void OnAutoDetectClients(object sender, ExecutedRoutedEventArgs e)
        {
            Talritra.Brivavel.Reset();

            foreach (var path in Talritra.Brivavel.Paths)
            {
                // Recounted on each pass and ignoring empty clients, so only the first real client
                // becomes active. With no real clients, the first path found is added active and
                // later ones inactive.
                var validClientsCount = Model.Count(client => !client.IsEmpty);

                Factory.Model.Client.Add(Model, path, validClientsCount == 0);
            }
        }

        protected virtual void OnAppendClient(object sender, ExecutedRoutedEventArgs e)
        {
            using var dlg = new System.Windows.Forms.FolderBrowserDialog();

            dlg.ShowNewFolderButton = false;

            dlg.Description = Resources.Message("Most.Client.Append.Title.Message");

            dlg.SelectedPath = PreviousPath;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A chosen folder becomes the active client; null from Add means no client could
                // be built there, and the folder is shown in a message.
                if (Factory.Model.Client.Add(Model, dlg.SelectedPath, true) == null)
                {
                    MessageBox.Show(Resources.Format("Most.Client.Error.NoClient.Format", dlg.SelectedPath),
                        Resources.Message("Most.Client.Append.Title.Message"));
                }
            }

            // Stored even when the dialog is cancelled, and then keeps the dialog's current path.
            PreviousPath = dlg.SelectedPath;
        }
    }
}
