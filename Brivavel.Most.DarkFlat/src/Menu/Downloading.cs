/*
 * Holds the string key for the Diagnosis menu item as a constant.
 */
namespace Brivavel.Most.DarkFlat.Menu
{
    public static class Downloading
    {
        #region Constant Fields

        public const string Diagnosis = "Menu.Item.Diagnosis";

        #endregion
    }
}
