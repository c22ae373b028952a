/*
 * Diagnosis menu command that is always enabled; Execute only calls CanExecute, so it logs one
 * line and changes nothing.
 */
using Talritra;
using System;
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat.Menu.Command
{
    public class SelectDiagnosisItem
        : ICommand
    {
        public Boolean CanExecute(Object parameter)
        {
            Logger.Log("[Menu:Diagnosis]");
            return true;
        }

        public void Execute(Object parameter) => CanExecute(parameter);

        public event EventHandler CanExecuteChanged;
    }
}
