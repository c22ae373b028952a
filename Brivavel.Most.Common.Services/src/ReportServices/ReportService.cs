using Brivavel.Most.Common.Services.ZipArchiverService;
using Brivavel.Most.Engine.Services;
using Ionic.Zlib;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Talritra;
using Exception = System.Exception;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// Collects all logs and packs them into a password-protected archive in the reports folder.
    /// </summary>
    public class ReportService : IReportService
    {
        private readonly ILogCollectorService _logCollectorService;
        private readonly IZipArchiverService _zipArchiverService;
        private readonly ISettingsService _settingsService;

        public ReportService(ILogCollectorService logCollectorService, IZipArchiverService zipArchiverService, ISettingsService settingsService)
        {
            _logCollectorService = logCollectorService;
            _zipArchiverService = zipArchiverService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// The folder the information screen opens: MostReports in the first Game Center client
        /// folder, or else %LOCALAPPDATA%\Most\MostReports.
        /// </summary>
        public static string ReportsDirectory
        {
            get
            {
                try
                {
                    string[] paths = Talritra.Storage.ProgramData.TalritraGroup.GameCenter.apps.mk.Paths;
                    if (paths != null && paths.Length > 0)
                    {
                        return Path.Combine(paths[0], "MostReports");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log($"Ошибка получения пути из Talritra: {ex.Message}");
                }

                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Most", "MostReports");
            }
        }

        /// <summary>
        /// Collecting takes the progress from 0 to 80, archiving from 80 to 100. The password is
        /// the report archive password of the current settings. Cancellation ends with
        /// OperationCanceledException; the temporary logs are removed in every case.
        /// </summary>
        public async Task<bool> CreateFullReportAsync(
            string outputDirectory = null,
            CompressionLevel compressionLevel = CompressionLevel.BestCompression,
            IProgress<ReportProgressInfo> progress = null,
            CancellationToken cancellationToken = default)
        {
            string directory = outputDirectory ?? ReportsDirectory;
            string archivePath = Path.Combine(directory, $"MostReport_{DateTime.Now:yyyyMMdd_HHmmss}.zip");
            try
            {
                Directory.CreateDirectory(directory);

                var files = await _logCollectorService.CollectLogFilesAsync(new ScaledProgress(progress, 0, 80), cancellationToken);

                cancellationToken.ThrowIfCancellationRequested();
                progress?.Report(new ReportProgressInfo { Percentage = 80, Status = "Архивирование отчета..." });

                string password = _settingsService.CurrentSettings.DefaultReportArchivePassword;
                bool created = await _zipArchiverService.CreateZipArchiveAsync(files, null, archivePath, password, compressionLevel, cancellationToken);
                if (created)
                {
                    progress?.Report(new ReportProgressInfo { Percentage = 100, Status = $"Отчет создан: {archivePath}" });
                }
                return created;
            }
            finally
            {
                _logCollectorService.CleanupTempFiles();
            }
        }

        /// <summary>
        /// Maps a 0-100 progress into a part of the whole and reports it at once on the caller's
        /// thread.
        /// </summary>
        private class ScaledProgress : IProgress<ReportProgressInfo>
        {
            private readonly IProgress<ReportProgressInfo> _target;
            private readonly double _from;
            private readonly double _to;

            public ScaledProgress(IProgress<ReportProgressInfo> target, double from, double to)
            {
                _target = target;
                _from = from;
                _to = to;
            }

            public void Report(ReportProgressInfo value)
            {
                _target?.Report(new ReportProgressInfo { Percentage = _from + (_to - _from) * value.Percentage / 100, Status = value.Status });
            }
        }
    }
}
