/*
 * Holds the settings screen, which Commands.Initialize opens first.
 */
namespace Brivavel.Most.Settings.Settings
{
    public static class Context
    {
        public static View View;
    }
}
