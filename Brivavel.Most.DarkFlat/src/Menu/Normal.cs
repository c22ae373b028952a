/*
 * String keys for three menu items; because they are const, their values are compiled into every
 * assembly that references them.
 */
namespace Brivavel.Most.DarkFlat.Menu
{
    public static class Normal
    {
        #region Constant fields

        public const string Clients = "Menu.Item.Clients";
        public const string Modifications = "Menu.Item.Modifications";
        public const string Settings = "Menu.Item.Settings";

        #endregion
    }
}
