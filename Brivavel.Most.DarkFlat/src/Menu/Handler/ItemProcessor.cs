/*
 * Turns a menu selection into the command for that entry. SelectItem is bound to a handler that
 * reads the menu item passed as the command parameter and executes one specific command per item
 * name.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Brivavel.Most.DarkFlat.Menu.Item;

namespace Brivavel.Most.DarkFlat.Menu.Handler
{
    public class ItemProcessor : Talritra.Application.Handler.WindowHandler
    {
        public ItemProcessor()
        {
            // This assignment replaces the Bindings list, so the SelectItem binding is the only
            // one this handler carries.
            this.Bindings = new System.Collections.Generic.List<System.Windows.Input.CommandBinding>
            {
                new System.Windows.Input.CommandBinding(Commands.SelectItem, new System.Windows.Input.ExecutedRoutedEventHandler(this.OnItemMenuSelected)),
            };
        }

        private void OnItemMenuSelected(object sender, ExecutedRoutedEventArgs e)
        {
            // The pattern match also rejects a null parameter, so a selection without an item is
            // ignored.
            if (e.Parameter is Item.Model model)
            {
                // A name outside the four listed ones matches no case and runs no command.
                switch (model.Name)
                {
                    case "Menu.Item.Clients":
                        Commands.SelectClientsItem.Execute(null);
                        break;

                    case "Menu.Item.Modifications":
                        Commands.SelectModificationsItem.Execute(null);
                        break;

                    case "Menu.Item.Settings":
                        Commands.SelectSettingsItem.Execute(null);
                        break;

                    case "Menu.Item.Diagnosis":
                        Commands.SelectDiagnosisItem.Execute(null);
                        break;
                }
            }

        }
    }
}
