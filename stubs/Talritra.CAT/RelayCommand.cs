// Stand-in for part of the maker's report client Talritra.CAT (its report service can't be had).
using System;
using System.Windows.Input;

namespace Talritra.CAT
{
    /// <summary>
    /// A command that hands each execution to the subscribers of Executed.
    /// </summary>
    public class RelayCommand : ICommand
    {
        public event EventHandler<object> Executed;

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Executed?.Invoke(this, parameter);
        }
    }
}
