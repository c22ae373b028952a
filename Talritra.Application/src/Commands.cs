/*
 * Declares seven routed commands as static readonly fields, each created once when the class is
 * first used, named by its field name and owned by Commands.
 */
using System.Windows.Input;

namespace Talritra.Application
{
    /// <summary>
    /// Routed commands of the application; handlers bind them on the main window.
    /// </summary>
    public static class Commands
    {
        public static readonly RoutedCommand ChangeLanguageCommand = new RoutedCommand(nameof(ChangeLanguageCommand), typeof(Commands));
        public static readonly RoutedCommand CloseWindowCommand = new RoutedCommand(nameof(CloseWindowCommand), typeof(Commands));
        public static readonly RoutedCommand OK = new RoutedCommand(nameof(OK), typeof(Commands));
        public static readonly RoutedCommand Cancel = new RoutedCommand(nameof(Cancel), typeof(Commands));
        /// <summary>
        /// Upgrade and DownloadUpgrade are separate commands, so a binding for one does not handle
        /// the other.
        /// </summary>
        public static readonly RoutedCommand Upgrade = new RoutedCommand(nameof(Upgrade), typeof(Commands));
        public static readonly RoutedCommand DownloadUpgrade = new RoutedCommand(nameof(DownloadUpgrade), typeof(Commands));
        public static readonly RoutedCommand TryAgain = new RoutedCommand(nameof(TryAgain), typeof(Commands));
    }
}
