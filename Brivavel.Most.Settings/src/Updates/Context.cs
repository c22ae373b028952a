/*
 * Holds the updates screen that the menu's Updates item shows.
 */
namespace Brivavel.Most.Settings.Updates
{
    public static class Context
    {
        public static View View;
    }
}
