using System.Windows.Input;

namespace Brivavel.Most.Settings
{
    /// <summary>
    /// Commands of the settings screens, each created once and shared by every binding.
    /// </summary>
    public static class Commands
    {
        public static RoutedCommand SelectItem { get; } = new Menu.Command.SelectItem();
        public static ICommand SelectInformationItem { get; } = new Menu.Command.SelectMenuItem(Menu.Factory.Information);
        public static RoutedCommand CopyTraceRouteToClipboard { get; } = new TraceRoute.Command.CopyTraceRouteToClipboard();

        /// <summary>
        /// Opens the first settings screen, so the settings page never shows empty.
        /// </summary>
        public static void Initialize()
        {
            Menu.Context.View.ViewModel.Select(Menu.Factory.Settings);
        }
    }
}
