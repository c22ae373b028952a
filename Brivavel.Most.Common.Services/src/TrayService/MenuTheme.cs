namespace Brivavel.Most.Common.Services.TrayService
{
    /// <summary>
    /// Тема оформления меню системного трея
    /// </summary>
    public enum MenuTheme
    {
        /// <summary>Светлая тема</summary>
        Light = 0,

        /// <summary>Темная тема</summary>
        Dark = 1,

        /// <summary>Пользовательская тема</summary>
        Custom = 2,
    }
}
