/*
 * Base handler for the exclude-client command. Subclasses decide in Exclude what happens to the
 * client passed as parameter and may call Remove to drop it from Model and clean up its mod
 * folders. If the collection is empty after Exclude, an empty placeholder client is added. Errors
 * are logged, not shown.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.Engine.Handler.Model
{
    public abstract class ExcludeClient : Talritra.Application.Handler.MessageBoxHandler
    {
        public ExcludeClient()
        {
            Bindings = new System.Collections.Generic.List<CommandBinding>
            {
                new CommandBinding(Commands.ExcludeClientCommand, OnExcludeClient)
            };
        }

        public override void Dispose()
        {
            Model = null;

            base.Dispose();
        }

        public Brivavel.Most.Engine.Model.Clients Model { get; set; }

        private void OnExcludeClient(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A parameter of another type gives null, which is passed to Exclude as it is.
                Client client = e?.Parameter as Client;

                Exclude(client);

                if (Model.Count == 0)
                {
                    // Add empty client when client list is empty
                    Factory.Model.Client.AddEmpty(Model);
                }
            }
            catch (Exception ex)
            {
                Talritra.Logger.Log(new Exception("ExcludeClient failed", ex));
            }
        }

        protected void Remove(Client client)
        {
            try
            {
                // Removal comes first; if cleanup then throws, the client is already gone from
                // Model and the error is only logged.
                Model?.Remove(client);

                Brivavel.Most.Engine.Storage.Modifications.CleanUpFolder(client, false);
            }
            catch (Exception ex)
            {
                Talritra.Logger.Log("Can't cleanup client mods folders", ex);
            }
        }

        protected abstract void Exclude(Client client);
    }
}
