/*
 * Handles the activate-client command by setting IsActive on the client passed as the command
 * parameter.
 */
using System.Windows.Input;
using Talritra.Application.Handler;

namespace Brivavel.Most.Engine.Handler.Model
{
    public class ActivateClient : WindowHandler
    {
        public ActivateClient()
        {
            Bindings = new System.Collections.Generic.List<CommandBinding>
            {
                new CommandBinding(Commands.ActivateClientCommand, OnActivateClient)
            };
        }

        protected void OnActivateClient(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is null or not a client gives null, and the command then does
            // nothing.
            var client = e.Parameter as Engine.Model.Client;

            if (client is not null)
            {
                client.IsActive = true;
            }
        }
    }
}
