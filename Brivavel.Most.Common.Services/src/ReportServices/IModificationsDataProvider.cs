using Brivavel.Most.Common.Enums.States;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// Интерфейс сервиса для предоставления данных о модификациях клиента
    /// </summary>
    public interface IModificationsDataProvider
    {
        /// <summary>
        /// Асинхронно генерирует лог с информацией об установленных модификациях
        /// </summary>
        /// <returns>Текст лога с информацией об установленных модификациях</returns>
        Task<string> GenerateInstalledModsLogAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Асинхронно получает путь к папке клиента
        /// </summary>
        Task<string> GetPathToClientAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the other members, this is synchronous and takes no cancellation token, so
        /// callers can neither await nor cancel it.
        /// </summary>
        void ResetCache();
    }
}
