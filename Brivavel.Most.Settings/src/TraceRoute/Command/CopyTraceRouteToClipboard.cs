/*
 * Defines a routed command named TraceRoute.CopyToClipboard and owned by the Window type.
 */
namespace Brivavel.Most.Settings.TraceRoute.Command
{
    public class CopyTraceRouteToClipboard : System.Windows.Input.RoutedCommand
    {
        public CopyTraceRouteToClipboard() : base("TraceRoute.CopyToClipboard", typeof(System.Windows.Window))
        { }
    }
}
