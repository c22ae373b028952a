using Ionic.Zlib;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// Интерфейс сервиса для создания отчетов о состоянии системы и игрового клиента
    /// </summary>
    public interface IReportService
    {
        /// <summary>
        /// Асинхронно создает полный отчет, включающий все логи и архивирует их с паролем
        /// </summary>
        /// <param name="outputDirectory">Директория для сохранения результата</param>
        /// <param name="compressionLevel">Уровень сжатия (0-9)</param>
        /// <param name="progress">Интерфейс для получения информации о прогрессе</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>True, если отчет успешно создан, иначе False</returns>
        Task<bool> CreateFullReportAsync(
            string outputDirectory = null,
            CompressionLevel compressionLevel = CompressionLevel.BestCompression,
            IProgress<ReportProgressInfo> progress = null,
            CancellationToken cancellationToken = default);
    }
}
