/*
 * Decides whether the Settings menu item is available and, when it is, marks that menu entry
 * active and makes the Settings view the main window's context. Availability needs done
 * configurations, a non-empty active client and unfrozen modifications, and every check is logged.
 */
using static Brivavel.Most.Background.Configurations.Model;
using Brivavel.Most.Engine.Model;
using Talritra;
using System;
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat.Menu.Command
{
    using Client = Brivavel.Most.Engine.Model.Client;

    public class SelectSettingsItem
        : ICommand
    {
        private const States expected = States.Done;

        public Boolean CanExecute(Object parameter)
        {
            Boolean frozen = (Context.View).Modifications.IsFrozen;
            States state = (Context.View).Configurations.State;
            Client client = (Context.View).Clients.Model.Active;
            // An empty client counts as no client.
            Boolean hasClient = client != null && !client.IsEmpty;
            // As with the Clients item, the configurations must be done.
            Boolean result = state == expected && hasClient && !frozen;
            
            // The log omits the client, so false with state Done and Frozen False means the active
            // client was null or empty.
            Logger.Log($"[Menu:Settings] {result} (Configurations.State. Expected: {expected}. Actual: {state}. Frozen: {frozen})");
            
            return result;
        }

        public void Execute(Object parameter)
        {
            // Execute re-checks the guard, so a direct call while the item is disabled changes
            // nothing.
            if (CanExecute(parameter))
            {
                (Context.View).MainWindow.Menu.Settings.IsActive = true;
                (Context.View).MainWindow.Context = (Context.View).Settings;
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}
