/*
 * Menu command that shows the clients section. CanExecute allows it only when the configurations
 * are Done and modifications are not frozen, and it logs each decision.
 */
using static Brivavel.Most.Background.Configurations.Model;
using Talritra;
using System;
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat.Menu.Command
{
    public class SelectClientsItem
        : ICommand
    {
        /// <summary>
        /// CanExecute needs the configurations to be done.
        /// </summary>
        private const States expected = States.Done;

        public Boolean CanExecute(Object parameter)
        {
            Boolean frozen = (Context.View).Modifications.IsFrozen;
            States actual = (Context.View).Configurations.State;
            // Example: state Done and not frozen gives true; any other state, or a frozen one,
            // gives false.
            Boolean result = actual == expected && !frozen;
            
            Logger.Log($"[Menu:Clients] {result} (Configurations.State. Expected: {expected}. Actual: {actual}. Frozen: {frozen})");
            
            return result;
        }

        public void Execute(Object parameter)
        {
            // Execute checks again, so a call made while the command is disabled does nothing.
            if (CanExecute(parameter))
            {
                (Context.View).MainWindow.Menu.Clients.IsActive = true;
                (Context.View).MainWindow.Context = (Context.View).Clients;
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}
