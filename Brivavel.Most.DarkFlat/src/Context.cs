/*
 * Holds one static View reference shared by every caller; it stays null until something assigns
 * it.
 */
namespace Brivavel.Most.DarkFlat
{
    public static class Context
    {
        #region Fields

        public static View View;

        #endregion
    }
}
