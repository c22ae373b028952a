using System.Collections.Generic;
using System.Windows.Input;

namespace Brivavel.Most.Settings.Menu.Handler
{
    /// <summary>
    /// Answers the menu's SelectItem on the main window: the chosen item's screen is opened.
    /// </summary>
    public class ItemProcessor : Talritra.Application.Handler.WindowHandler
    {
        public ItemProcessor()
        {
            Bindings = new List<CommandBinding>
            {
                new CommandBinding(Commands.SelectItem, OnItemSelected),
            };
        }

        private void OnItemSelected(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is Item item)
            {
                Context.View.ViewModel.Select(item.Key);
            }
        }
    }
}
