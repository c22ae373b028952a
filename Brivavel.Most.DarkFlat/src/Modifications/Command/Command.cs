/*
 * Declares six routed commands for the modifications screen. Each is its own class, whose
 * constructor gives it a name with a Modifications prefix and Window as owner type. Routed command
 * bindings match by instance, so a binding and its invoker must share the same object, not two new
 * ones.
 */
using System.Windows;
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat.Modifications.Command
{
    public class Continue : RoutedCommand
    {
        public Continue() : base("Modifications.Continue", typeof(Window))
        {
        }
    }

    public class CopyToClipboard : RoutedCommand
    {
        public CopyToClipboard() : base("Modifications.CopyToClipboard", typeof(Window))
        {
        }
    }

    public class Deselect : RoutedCommand
    {
        public Deselect() : base("Modifications.Deselect", typeof(Window))
        {
        }
    }

    public class Install : RoutedCommand
    {
        public Install() : base("Modifications.Install", typeof(Window))
        {
        }
    }

    public class Select : RoutedCommand
    {
        public Select() : base("Modifications.Select", typeof(Window))
        {
        }
    }

    public class Uninstall : RoutedCommand
    {
        public Uninstall() : base("Modifications.Uninstall", typeof(Window))
        {
        }
    }
}
