using Brivavel.Most.Common.Services.AutoupdateServise;
using Talritra;

namespace Brivavel.Most.DarkFlat.MainWindow.Services.ModUpdateDataProvider
{
    public class ModUpdateDataProviderLogger : IModUpdateDataProviderLogger
    {
        private const string Prefix = "[ModUpdateDataProvider]";
        private const string ErrorPrefix = "ОШИБКА";

        /// <summary>
        /// Every line goes through Talritra.Logger with the same prefix so provider messages can be
        /// filtered out of the shared log.
        /// </summary>
        public void Log(string message) => Talritra.Logger.Log($"{Prefix} {message}");
        public void LogError(string message) => Talritra.Logger.Log($"{Prefix} {ErrorPrefix}: {message}");
    }
}
