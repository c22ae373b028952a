namespace Brivavel.Most.Settings.Menu
{
    /// <summary>
    /// The settings menu of the program's one settings page.
    /// </summary>
    public static class Context
    {
        public static View View;
    }
}
