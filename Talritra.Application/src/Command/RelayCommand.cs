/*
 * Runs a given delegate as a WPF command, with an optional predicate deciding whether it may run
 * for a command parameter.
 */
using System;
using System.Windows.Input;

namespace Talritra.Application.Command
{
    /// <summary>
    /// A command that runs a delegate; WPF re-queries CanExecute when it suggests so.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // WPF raises RequerySuggested after input and focus changes, so CanExecute is asked
            // again then.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
