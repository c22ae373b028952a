namespace Brivavel.Most.Common.Services.AutoupdateServise
{
    /// <summary>
    /// Интерфейс для логирования.
    /// </summary>
    public interface IModUpdateLogger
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
