/*
 * Exposes one ICommand object per modification action through static get-only properties. Each
 * object is created once for the class, so every reference to a property gets the same instance.
 */
using Brivavel.Most.DarkFlat.Modifications.Command;
using System.Windows.Input;


namespace Brivavel.Most.DarkFlat.Modifications
{
    public static class Commands
    {
        public static ICommand InstallModifications { get; } = new Install();
        public static ICommand UninstallModifications { get; } = new Command.Uninstall();
        public static ICommand SelectModifications { get; } = new Select();
        public static ICommand DeselectModifications { get; } = new Deselect();
        public static ICommand CopyModificationsToClipboard { get; } = new CopyToClipboard();
        public static ICommand ContinueModifications { get; } = new Continue();
    }
}
