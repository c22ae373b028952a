using Brivavel.Most.Common.Services.ReportServices.LogCollectors;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Talritra;
using Exception = System.Exception;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// Runs the log collectors one after another. Text a collector keeps in memory is written to a
    /// temporary folder, so every log reaches the report as a file.
    /// </summary>
    public class LogCollectorService : ILogCollectorService
    {
        private readonly IModificationsDataProvider _dataProvider;
        private readonly List<ILogCollector> _collectors;
        private readonly List<string> _tempFiles = new List<string>();
        private string _tempDirectory;

        public LogCollectorService(IModificationsDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
            _collectors = new List<ILogCollector>
            {
                new InstalledModsCollector(dataProvider),
                new DxDiagLogCollector(),
                new SystemFilesLogCollector(),
                new WindowsEventsLogCollector(),
                new InstalledProgramsLogCollector(),
                new DiskSmartLogCollector(),
                new IpConfigLogCollector(),
            };
        }

        /// <summary>
        /// A collector that throws or fails is logged and skipped, and the others still run. Once
        /// the token is cancelled (a collector then gives null), the run ends with
        /// OperationCanceledException.
        /// </summary>
        public async Task<Dictionary<string, string>> CollectLogFilesAsync(
            IProgress<ReportProgressInfo> progress = null,
            CancellationToken cancellationToken = default)
        {
            var files = new Dictionary<string, string>();
            _tempDirectory = Path.Combine(Path.GetTempPath(), "Most", "Reports", $"{DateTime.Now:yyyyMMdd_HHmmss_fff}");
            Directory.CreateDirectory(_tempDirectory);

            for (int i = 0; i < _collectors.Count; i++)
            {
                ILogCollector collector = _collectors[i];
                cancellationToken.ThrowIfCancellationRequested();
                progress?.Report(new ReportProgressInfo { Percentage = 100.0 * i / _collectors.Count, Status = collector.Description });

                LogCollectionResult result;
                try
                {
                    result = await collector.CollectAsync(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Logger.Log($"Сборщик {collector.FileName} завершился с ошибкой: {ex.Message}");
                    continue;
                }

                if (result == null)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    continue;
                }

                if (!result.Success)
                {
                    Logger.Log($"Сборщик {collector.FileName} не собрал данные");
                    continue;
                }

                string path = result.FilePath;
                if (path == null)
                {
                    path = Path.Combine(_tempDirectory, result.FileName);
                    File.WriteAllText(path, result.Content, Encoding.UTF8);
                }

                _tempFiles.Add(path);
                files[path] = collector.Description;
            }

            progress?.Report(new ReportProgressInfo { Percentage = 100, Status = "Сбор логов завершен" });
            return files;
        }

        public Task<string> GenerateInstalledModsContentAsync()
        {
            return _dataProvider.GenerateInstalledModsLogAsync();
        }

        /// <summary>
        /// Deletes the collected files (all of them are temporary) and the run's temporary folder.
        /// </summary>
        public void CleanupTempFiles()
        {
            foreach (string file in _tempFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    Logger.Log($"Не удалось удалить временный файл {file}: {ex.Message}");
                }
            }
            _tempFiles.Clear();

            try
            {
                if (_tempDirectory != null && Directory.Exists(_tempDirectory))
                {
                    Directory.Delete(_tempDirectory, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Не удалось удалить временную папку {_tempDirectory}: {ex.Message}");
            }
        }
    }
}
