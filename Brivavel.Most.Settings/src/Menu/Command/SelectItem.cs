using System.Windows;
using System.Windows.Input;

namespace Brivavel.Most.Settings.Menu.Command
{
    /// <summary>
    /// Routed command named "Settings.Menu.SelectItem", with Window as its owner type; its
    /// parameter is the menu item.
    /// </summary>
    public class SelectItem : RoutedCommand
    {
        public SelectItem() : base("Settings.Menu.SelectItem", typeof(Window)) { }
    }
}
