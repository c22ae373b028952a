/*
 * Holds the information screen that the menu's Information item shows.
 */
namespace Brivavel.Most.Settings.Information
{
    public static class Context
    {
        public static View View;
    }
}
