/*
 * Exposes one shared instance of each menu selection command as a static property, so every
 * binding refers to the same command objects.
 */
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat
{
    public static class Commands
    { 
        public static ICommand SelectItem { get; } = new Menu.Command.SelectItem();
        public static ICommand SelectClientsItem { get; } = new Menu.Command.SelectClientsItem();
        public static ICommand SelectModificationsItem { get; } = new Menu.Command.SelectModificationsItem();
        public static ICommand SelectSettingsItem { get; } = new Menu.Command.SelectSettingsItem();
        public static ICommand SelectDiagnosisItem { get; } = new Menu.Command.SelectDiagnosisItem();
    }
}
