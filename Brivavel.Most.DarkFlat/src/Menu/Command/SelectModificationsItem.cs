/*
 * Menu command that shows the modifications section. It runs only when the configurations are
 * Done, an active client with both a configuration and modifications exists, and modifications are
 * not frozen. Each check is logged.
 */
using static Brivavel.Most.Background.Configurations.Model;
using Brivavel.Most.DarkFlat.Modifications;
using Brivavel.Most.Engine.Model;
using Talritra;
using System;
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat.Menu.Command
{
    using Client = Brivavel.Most.Engine.Model.Client;

    public class SelectModificationsItem
        : ICommand
    {
        private const States expected = States.Done;

        public Boolean CanExecute(Object parameter)
        {
            // Active may be null, in which case the ?. checks below give false instead of
            // throwing.
            Client client = (Context.View).Clients.Model.Active;
            States state = (Context.View).Configurations.State;
            Boolean hasClient = client != null;
            Boolean hasConfiguration = client?.Configuration != null;
            Boolean hasModifications = client?.Modifications != null;
            Boolean frozen = (Context.View).Modifications.IsFrozen;
            // As for the Clients and Settings items, the configurations must be done. The active
            // client also needs a configuration and modifications.
            Boolean result = state == expected && hasClient && hasConfiguration && hasModifications && !frozen;

            // Logs every flag so that a disabled item can be traced to the condition that failed.
            Logger.Log($"[Menu:Modifications] {result} (Configurations.State. Expected: {expected}. Actual: {state}. Client: {hasClient}. Configuration: {hasConfiguration}. Modifications: {hasModifications}. Frozen: {frozen})");

            return result;
        }

        public void Execute(Object parameter)
        {
            // Checks again before switching, so Execute does nothing when any condition fails.
            if (CanExecute(parameter))
            {
                (Context.View).MainWindow.Menu.Modifications.IsActive = true;
                (Context.View).MainWindow.Context = (Context.View).Modifications;
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}
