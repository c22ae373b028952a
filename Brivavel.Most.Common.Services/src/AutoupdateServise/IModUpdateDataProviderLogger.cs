namespace Brivavel.Most.Common.Services.AutoupdateServise
{
    /// <summary>
    /// Интерфейс для логирования провайдера данных обновлений.
    /// </summary>
    public interface IModUpdateDataProviderLogger
    {
        /// <summary>
        /// Writes an ordinary message.
        /// </summary>
        void Log(string message);
        /// <summary>
        /// Writes an error message.
        /// </summary>
        void LogError(string message);
    }
}
