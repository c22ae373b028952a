using System;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// Интерфейс сервиса для приема запроса с UI и выполнения отчета
    /// </summary>
    public interface IReportRunnerService: IDisposable
    {
        /// <summary>
        /// Запускает асинхронный процесс создания отчета
        /// </summary>
        /// <param name="progress">Интерфейс для отправки прогресса выполнения</param>
        /// <returns>True, если отчет успешно создан, иначе False</returns>
        Task<bool> RunReportGenerationAsync(IProgress<ReportProgressInfo> progress = null);
        /// <summary>
        /// Отменяет операцию создания отчета
        /// </summary>
        void CancelReportGeneration();
    }
}
