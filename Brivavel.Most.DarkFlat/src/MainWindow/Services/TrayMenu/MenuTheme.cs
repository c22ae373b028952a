/*
 * Three tray menu themes; by declaration order, Light is the default zero value.
 */
namespace Brivavel.Most.DarkFlat.MainWindow.Services.TrayMenu
{
    public enum MenuTheme
    {
        Light,
        Dark,
        Custom
    }
}
