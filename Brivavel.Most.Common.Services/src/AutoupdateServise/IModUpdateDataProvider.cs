using Brivavel.Most.Configuration.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.AutoupdateServise
{
    /// <summary>
    /// Интерфейс для провайдера данных обновлений.
    /// Обеспечивает работу с данными, конфигурациями, сервером, API, файлами и т.д.
    /// </summary>
    public interface IModUpdateDataProvider
    {
        /// <summary>
        /// Загружает локальные конфигурации.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Объект локальных конфигураций или null в случае ошибки.</returns>
        Task<Configurations> LoadLocalConfigurationsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Проверяет наличие обновлений.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Список транзакций обновлений или null/empty, если обновлений нет или ошибка.</returns>
        Task<List<object>> CheckForUpdatesAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Скачивает и устанавливает обновления.
        /// </summary>
        /// <param name="localConfigurations">Локальные конфигурации.</param>
        /// <param name="remoteTransactions">Список удалённых транзакций.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>True, если обновления успешно скачаны и установлены.</returns>
        Task<bool> DownloadAndInstallUpdatesAsync(object localConfigurations, List<object> remoteTransactions, CancellationToken cancellationToken = default);

        /// <summary>
        /// Reports whether the game client process is running.
        /// </summary>
        Task<bool> IsClientRunningAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Follow-up work to run once updates have been installed.
        /// </summary>
        Task ProcessPostUpdateInstallationAsync(CancellationToken cancellationToken = default);
    }
}
