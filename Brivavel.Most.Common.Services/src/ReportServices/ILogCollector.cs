using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// Интерфейс для всех сборщиков логов
    /// </summary>
    public interface ILogCollector
    {
        /// <summary>
        /// Уникальное имя файла лога, который будет создан
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Краткое описание сборщика для UI
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Асинхронно собирает лог
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Результат сбора лога</returns>
        Task<LogCollectionResult> CollectAsync(CancellationToken cancellationToken);
    }
}
