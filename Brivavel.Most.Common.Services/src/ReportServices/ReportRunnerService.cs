using Brivavel.Most.Common.Services.TrayService;
using Ionic.Zlib;
using System;
using System.Threading;
using System.Threading.Tasks;
using Talritra;
using Exception = System.Exception;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// Runs one report at a time for the screens and the tray: keeps the shared report state up to
    /// date, tells the tray when the report starts and ends, and lets the report be cancelled.
    /// </summary>
    public class ReportRunnerService : IReportRunnerService
    {
        private readonly IReportService _reportService;
        private readonly ITrayService _trayService;
        private CancellationTokenSource _cancellationTokenSource;

        public ReportRunnerService(IReportService reportService, ITrayService trayService)
        {
            _reportService = reportService;
            _trayService = trayService;
        }

        /// <summary>
        /// A request made while a report is running is dropped and gives false. Errors are logged
        /// and give false, as does a cancelled report.
        /// </summary>
        public async Task<bool> RunReportGenerationAsync(IProgress<ReportProgressInfo> progress = null)
        {
            if (_cancellationTokenSource != null)
            {
                Logger.Log("Создание отчета уже выполняется, пропускаем новый запрос");
                return false;
            }

            _cancellationTokenSource = new CancellationTokenSource();
            ReportStateService state = ReportStateService.Instance;
            state.IsReportGenerating = true;
            _trayService?.NotifyReportGenerationStarted();
            try
            {
                bool success = await _reportService.CreateFullReportAsync(null, CompressionLevel.BestCompression, new StateProgress(progress), _cancellationTokenSource.Token);
                if (!success)
                {
                    state.ReportStatus = "Не удалось создать отчет";
                }
                _trayService?.NotifyReportGenerationCompleted(success);
                return success;
            }
            catch (OperationCanceledException)
            {
                Logger.Log("Создание отчета отменено");
                state.ReportStatus = "Создание отчета отменено";
                _trayService?.NotifyReportGenerationCompleted(false, true);
                return false;
            }
            catch (Exception ex)
            {
                Logger.Log("Ошибка создания отчета", ex);
                state.ReportStatus = "Ошибка: " + ex.Message;
                _trayService?.NotifyReportGenerationCompleted(false);
                return false;
            }
            finally
            {
                state.IsReportGenerating = false;
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
        }

        public void CancelReportGeneration()
        {
            _cancellationTokenSource?.Cancel();
        }

        public void Dispose()
        {
            CancelReportGeneration();
        }

        /// <summary>
        /// Copies each step into the shared report state, then hands it on to the caller's
        /// progress.
        /// </summary>
        private class StateProgress : IProgress<ReportProgressInfo>
        {
            private readonly IProgress<ReportProgressInfo> _target;

            public StateProgress(IProgress<ReportProgressInfo> target)
            {
                _target = target;
            }

            public void Report(ReportProgressInfo value)
            {
                ReportStateService.Instance.ReportProgress = value.Percentage;
                ReportStateService.Instance.ReportStatus = value.Status;
                _target?.Report(value);
            }
        }
    }
}
