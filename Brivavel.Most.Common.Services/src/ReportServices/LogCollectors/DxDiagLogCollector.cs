/*
 * Produces a DirectX diagnostics text log by running dxdiag.exe with /t into a timestamped file
 * under a Reports folder in the temp path, and returns that file as a LogCollectionResult.
 * CollectAsync locates a readable dxdiag.exe, RunDxDiagSimple starts it and waits about two
 * minutes at most, and ValidateDxDiagLogFile accepts the output only if it is non-empty and its
 * first lines contain known markers. When dxdiag is missing, cannot start, exits with a non-zero
 * code or throws, the flow turns to CreateFallbackSystemReport, which writes a short OS and
 * machine summary to its own temp file. SafeDeleteFile removes rejected dxdiag logs, while
 * accepted files stay on disk for the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Ionic.Zip;
using Talritra.Extensions;
using Talritra;
using Exception = System.Exception;
using Process = System.Diagnostics.Process;
using Brivavel.Most.Common.Utilites;
using System.Threading;

namespace Brivavel.Most.Common.Services.ReportServices.LogCollectors
{
    public class DxDiagLogCollector : ILogCollector
    {
        /// <summary>
        /// Shared by the dxdiag log and the fallback report. The constructor creates it, so later
        /// writes can assume it exists.
        /// </summary>
        private readonly string _tempDirectory;

        public string FileName => "dxdiag.log";

        public string Description => "Системная информация DxDiag";

        public DxDiagLogCollector()
        {
            _tempDirectory = Path.Combine(Path.GetTempPath(), "TelmebexMost", "Reports");
            if (!Directory.Exists(_tempDirectory))
            {
                Directory.CreateDirectory(_tempDirectory);
            }
        }

        public async Task<LogCollectionResult> CollectAsync(CancellationToken cancellationToken)
        {
            // The name has a per-second timestamp, so two collections started within the same
            // second share one path.
            string dxDiagLogPath = Path.Combine(_tempDirectory, $"dxdiag_{DateTime.Now:yyyyMMdd_HHmmss}.log");
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                // An empty string means no candidate could be opened.
                string? dxDiagPath = FindDxDiagExactPath(cancellationToken);
                if (string.IsNullOrEmpty(dxDiagPath))
                {
                    Logger.Log("DxDiag не найден в системе");
                    cancellationToken.ThrowIfCancellationRequested();
                    return await CreateFallbackSystemReport(cancellationToken);
                }

                Logger.Log($"Используем DxDiag: {dxDiagPath}");
                cancellationToken.ThrowIfCancellationRequested();
                return await RunDxDiagSimple(dxDiagPath, dxDiagLogPath, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                Logger.Log("Отмена создания резервного отчета");
                // The partial log is removed before any fallback, so a half-written dxdiag file is
                // never returned.
                SafeDeleteFile(dxDiagLogPath);
                // Для отмены все равно пытаемся создать резервный отчет
                return await CreateFallbackSystemReport(cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка при создании DxDiag log: {ex.Message}");
                SafeDeleteFile(dxDiagLogPath);
                // A general failure also ends in the fallback report, which returns Failed if it
                // cannot write its own file.
                return await CreateFallbackSystemReport(cancellationToken);
            }
        }

        /// <summary>
        /// Returns the validated dxdiag file, the validator's Failed result, or the fallback report
        /// when dxdiag exits with a non-zero code or the launch throws.
        /// </summary>
        private async Task<LogCollectionResult> RunDxDiagSimple(string dxDiagPath, string dxDiagLogPath, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                
                Logger.Log("Запуск DxDiag...");

                using (var process = new Process())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    // The output path is quoted so a temp path with spaces stays one argument.
                    // Without the shell, the executable is started directly from the resolved
                    // path.
                    process.StartInfo = new ProcessStartInfo
                    {
                        FileName = dxDiagPath,
                        Arguments = $"/t \"{dxDiagLogPath}\"",
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        WorkingDirectory = Path.GetDirectoryName(dxDiagPath) ?? Environment.SystemDirectory
                    };

                    cancellationToken.ThrowIfCancellationRequested();
                    process.Start();

                    // Ждем завершения с таймаутом. The wait goes a second at a time, so that a
                    // cancel ends it.
                    bool exited = false;
                    // Runs at most 120 one-second waits, so a hung dxdiag gets about two minutes.
                    for (int second = 0; second < 120 && !exited && !cancellationToken.IsCancellationRequested; second++)
                    {
                        exited = await process.WaitForExitAsync(TimeSpan.FromSeconds(1));
                    }

                    // A dxdiag still running after the timeout or a cancel is killed, so it stops
                    // writing the temp log. A cancel then passes through the catch below.
                    if (!exited)
                    {
                        process.Kill();
                    }
                    cancellationToken.ThrowIfCancellationRequested();

                    // Reading ExitCode right after the kill may throw while the process is still
                    // ending. The outer catch then routes to the fallback.
                    if (exited && process.ExitCode == 0)
                    {
                        // A failed validation is returned as it is. The fallback report is not
                        // tried on this path.
                        var result = ValidateDxDiagLogFile(dxDiagLogPath);
                        
                        if (result.Success)
                        {
                            FileInfo logFile = new FileInfo(dxDiagLogPath);
                            Logger.Log($"DxDiag log создан: {logFile.Length.FormatBytesRussian()}");
                        }
                        return result;
                    }
                    else
                    {
                        Logger.Log($"DxDiag завершился с ошибкой: {process.ExitCode}");
                        return await CreateFallbackSystemReport(cancellationToken);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка запуска DxDiag: {ex.Message}");
                return await CreateFallbackSystemReport(cancellationToken);
            }
        }

        /// <summary>
        /// Accepts a file only if it exists, is non-empty, and its first ten lines contain one of
        /// four case-sensitive markers. An empty or unrecognised file is deleted; on success, the
        /// caller owns the file.
        /// </summary>
        private LogCollectionResult ValidateDxDiagLogFile(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    Logger.Log("DxDiag log файл не создан");
                    return LogCollectionResult.Failed();
                }

                // Blocks the calling thread for half a second before the file length is read.
                System.Threading.Thread.Sleep(500);

                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Length == 0)
                {
                    SafeDeleteFile(filePath);
                    return LogCollectionResult.Failed();
                }

                // FileShare.ReadWrite lets the file open even while another handle still has it
                // open for writing.
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(fs))
                {
                    var firstLines = new StringBuilder();
                    for (int i = 0; i < 10; i++)
                    {
                        string line = reader.ReadLine();
                        if (line == null) break;
                        firstLines.AppendLine(line);
                    }

                    string content = firstLines.ToString();
                    // Any single marker is enough. For example, a line that merely contains "Time"
                    // passes.
                    if (content.Contains("------------------") ||
                        content.Contains("System Information") ||
                        content.Contains("Time") ||
                        content.Contains("Machine name"))
                    {
                        return LogCollectionResult.FromFile(filePath, fileInfo.Length);
                    }
                }

                SafeDeleteFile(filePath);
                return LogCollectionResult.Failed();
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка проверки DxDiag log: {ex.Message}");
                return LogCollectionResult.Failed();
            }
        }

        /// <summary>
        /// Checks the token before its try, so a cancelled caller gets an
        /// OperationCanceledException here. A cancel at the later check is absorbed and ends as
        /// Failed.
        /// </summary>
        private async Task<LogCollectionResult> CreateFallbackSystemReport(CancellationToken cancellationToken)
        {
            string fallbackPath = Path.Combine(_tempDirectory, $"system_info_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
            cancellationToken.ThrowIfCancellationRequested();
            
            try
            {
                StringBuilder report = new StringBuilder();
                report.AppendLine("=== System Diagnostics Report ===");
                report.AppendLine($"Generated: {DateTime.Now}");
                report.AppendLine("Note: DxDiag failed, using fallback system information");
                report.AppendLine();

                report.AppendLine("=== System Information ===");
                report.AppendLine($"OS Version: {Environment.OSVersion}");
                report.AppendLine($"64-bit OS: {Environment.Is64BitOperatingSystem}");
                report.AppendLine($"Machine Name: {Environment.MachineName}");
                report.AppendLine();

                cancellationToken.ThrowIfCancellationRequested();
                // The false argument overwrites any file of the same name written within the same
                // second.
                using (var writer = new StreamWriter(fallbackPath, false, Encoding.UTF8))
                {
                    await writer.WriteAsync(report.ToString());
                }

                FileInfo fileInfo = new FileInfo(fallbackPath);
                // A zero-length write falls through to Failed.
                if (fileInfo.Length > 0)
                {
                    Logger.Log($"Создан резервный системный отчет: {fileInfo.Length.FormatBytesRussian()}");
                    return LogCollectionResult.FromFile(fallbackPath, fileInfo.Length);
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Log("Отмена создания резервного отчета");
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка создания резервного отчета: {ex.Message}");
            }

            return LogCollectionResult.Failed();
        }

        /// <summary>
        /// Tries the Windows System32 and SysWOW64 folders, then the system folder, then a bare
        /// name. File.Exists resolves the bare name against the current directory, not PATH.
        /// </summary>
        private string FindDxDiagExactPath(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            
            string[] paths = new[]
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "System32", "dxdiag.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "SysWOW64", "dxdiag.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "dxdiag.exe"),
                "dxdiag.exe"
            };

            foreach (var path in paths)
            {
                // The bare catch below also swallows cancellations thrown inside the try, so this
                // check is the one that ends the search on cancel.
                cancellationToken.ThrowIfCancellationRequested();
                
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    if (File.Exists(path))
                    {
                        // Opening the file for reading confirms that it is readable, not just
                        // present. The handle is closed before the path is returned.
                        using (File.OpenRead(path))
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            return path;
                        }
                    }
                }
                catch
                {
                    // Игнорируем ошибки доступа к файлу и продолжаем поиск
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Swallows every error so that cleanup in the catch handlers cannot replace the original
        /// failure.
        /// </summary>
        private void SafeDeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch
            {
                // Игнорируем ошибки удаления
            }
        }
    }
}
