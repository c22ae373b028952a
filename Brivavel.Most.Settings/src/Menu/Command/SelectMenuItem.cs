using System;
using System.Windows.Input;

namespace Brivavel.Most.Settings.Menu.Command
{
    /// <summary>
    /// Opens one settings screen, named by its menu key, in the settings page.
    /// </summary>
    public class SelectMenuItem : ICommand
    {
        private readonly string key;

        public SelectMenuItem(string key)
        {
            this.key = key;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            Context.View.ViewModel.Select(key);
        }

        public event EventHandler CanExecuteChanged;
    }
}
