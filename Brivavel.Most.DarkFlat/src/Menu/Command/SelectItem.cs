/*
 * Routed command named Menu.SelectItem, owned by the WPF Window type.
 */
using System.Windows;
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat.Menu.Command
{
    public class SelectItem
        : RoutedCommand
    {
        public SelectItem() : base("Menu.SelectItem", typeof(Window)) { }
    }
}
