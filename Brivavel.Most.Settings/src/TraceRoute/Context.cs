/*
 * Holds the trace route screen, which Menu.Factory.Build makes before the items.
 */
namespace Brivavel.Most.Settings.TraceRoute
{
    public static class Context
    {
        public static View View;
    }
}
