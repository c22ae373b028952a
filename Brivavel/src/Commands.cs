/*
 * Holds six routed commands as get-only static properties, so each property gives the same
 * instance on every read; a command does nothing itself until a command binding handles it.
 */
using System.Windows.Input;

namespace Brivavel
{
    /// <summary>
    /// The routed commands on game clients.
    /// </summary>
    public static class Commands
    {
        public static ICommand Play { get; } = new RoutedCommand(nameof(Play), typeof(Commands));
        public static ICommand InstallClient { get; } = new RoutedCommand(nameof(InstallClient), typeof(Commands));
        /// <summary>
        /// The command name matches the property name, including its Command suffix.
        /// </summary>
        public static ICommand ActivateClientCommand { get; } = new RoutedCommand(nameof(ActivateClientCommand), typeof(Commands));
        public static ICommand AutoDetectClientsCommand { get; } = new RoutedCommand(nameof(AutoDetectClientsCommand), typeof(Commands));
        public static ICommand AppendClientCommand { get; } = new RoutedCommand(nameof(AppendClientCommand), typeof(Commands));
        public static ICommand ExcludeClientCommand { get; } = new RoutedCommand(nameof(ExcludeClientCommand), typeof(Commands));
    }
}
