using Brivavel.Most.Common.Services.ReportServices.LogCollectors;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// Интерфейс сервиса для сбора лог-файлов клиента и ОС
    /// </summary>
    public interface ILogCollectorService
    {
        /// <summary>
        /// Асинхронно собирает лог-файлы и возвращает пути к ним с описаниями
        /// </summary>
        /// <param name="progress">Прогресс выполнения (0-100)</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Словарь с полными путями файлов и их описаниями</returns>
        Task<Dictionary<string, string>> CollectLogFilesAsync(
            IProgress<ReportProgressInfo> progress = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Асинхронно генерирует содержимое для файла установленных модификаций
        /// </summary>
        /// <returns>Содержимое файла установленных модификаций</returns>
        Task<string> GenerateInstalledModsContentAsync();

        /// <summary>
        /// Освобождает ресурсы и удаляет временные файлы
        /// </summary>
        void CleanupTempFiles();
    }
}
