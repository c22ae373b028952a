/*
 * Writes auto-update messages to the shared Talritra logger, tagged "[ModAutoUpdate]", and marks
 * errors with an extra prefix.
 */
using Talritra;

namespace Brivavel.Most.Common.Services.AutoupdateServise
{
    public class CommonModUpdateLogger : IModUpdateLogger
    {
        public void Log(string message)
        {
            Logger.Log($"[ModAutoUpdate] {message}");
        }
        public void LogError(string message)
        {
            Logger.Log($"[ModAutoUpdate] ОШИБКА: {message}");
        }
    }
}
