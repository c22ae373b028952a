/*
 * Runs ipconfig /all as a hidden child process and turns its output into the IpConfig.txt report.
 * CollectAsync runs CollectIpConfigInfo on the thread pool; the worker writes a timestamped
 * header, starts the process with both output streams redirected, waits up to 30 seconds, then
 * appends standard output and any standard error text. Failures inside the worker become lines of
 * the report, cancellation becomes a null return, and CollectAsync maps cancellation to a null
 * result and every other outcome to a content result.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Talritra;
using Exception = System.Exception;
using Process = System.Diagnostics.Process;

namespace Brivavel.Most.Common.Services.ReportServices.LogCollectors
{
    /// <summary>
    /// Captures the output of ipconfig /all into IpConfig.txt.
    /// </summary>
    public class IpConfigLogCollector : ILogCollector
    {
        public string FileName => "IpConfig.txt";

        public string Description => "Сетевая конфигурация (ipconfig /all)";

        public async Task<LogCollectionResult> CollectAsync(CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                
                // No token is passed to Task.Run, so cancellation is seen only through the checks
                // inside, where it becomes null and then falls into the empty-result branch.
                var ipConfigInfo = await Task.Run(() => CollectIpConfigInfo(cancellationToken));
                if (!string.IsNullOrEmpty(ipConfigInfo))
                {
                    Logger.Log($"Информация о сетевой конфигурации собрана: ~{ipConfigInfo.Length} символов");
                    cancellationToken.ThrowIfCancellationRequested();
                    return LogCollectionResult.FromContent(ipConfigInfo, FileName);
                }
                else
                {
                    Logger.Log("Информация о сетевой конфигурации пуста или не собрана");
                    // A null here comes only from the worker's cancellation catch, so this check
                    // throws and the method returns null instead of the placeholder.
                    cancellationToken.ThrowIfCancellationRequested();
                    return LogCollectionResult.FromContent($"=== Сетевая конфигурация ===\nИнформация отсутствует или недоступна.\n", FileName);
                }
            }
            catch (OperationCanceledException)
            {
                // Отмененная операция - это нормально, просто возвращаем null
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка при сборе информации о сетевой конфигурации: {ex.Message}");
                // Failures outside the worker's own try end up here, and the message is written
                // into the file so the report keeps an entry for this collector.
                return LogCollectionResult.FromContent($"=== Сетевая конфигурация ===\nОшибка при сборе информации: {ex.Message}\n", FileName);
            }
        }

        /// <summary>
        /// Returns the report text holding the output, the error text or a failure line, and null
        /// only when a cancellation check inside the try fires.
        /// </summary>
        private string CollectIpConfigInfo(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var sb = new StringBuilder();
            sb.AppendLine("=== Сетевая конфигурация Windows (ipconfig /all) ===");
            sb.AppendLine($"Собрано: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine();

            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var process = new Process())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    // Only standard output is decoded with code page 866, while standard error
                    // uses the default encoding; if the runtime cannot supply code page 866,
                    // GetEncoding throws and the general catch below records the message.
                    process.StartInfo = new ProcessStartInfo
                    {
                        FileName = "ipconfig",
                        Arguments = "/all",
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        StandardOutputEncoding = Encoding.GetEncoding(866)
                    };
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    // Start throws if ipconfig cannot be launched, and the general catch turns
                    // that into a report line.
                    process.Start();
                    
                    cancellationToken.ThrowIfCancellationRequested();
                    // Both streams are drained asynchronously before waiting. Reading them one
                    // after another could deadlock if the process fills the other pipe's buffer.
                    var outputTask = process.StandardOutput.ReadToEndAsync();
                    var errorTask = process.StandardError.ReadToEndAsync();
                    
                    cancellationToken.ThrowIfCancellationRequested();
                    // After the 30-second timeout the process is killed, so that reading .Result
                    // does not wait for it.
                    if (!process.WaitForExit(30000))
                    {
                        process.Kill();
                    }

                    // The 30-second wait does not watch the token, so a cancel during it is
                    // noticed only here, after the process has exited or been killed.
                    cancellationToken.ThrowIfCancellationRequested();
                    // Result blocks until each stream reaches its end; a failed read surfaces as
                    // an AggregateException and is handled by the general catch.
                    string output = outputTask.Result;
                    string error = errorTask.Result;

                    // An empty standard output still yields a line, so the section after the
                    // header is never blank.
                    if (!string.IsNullOrEmpty(output))
                    {
                        sb.AppendLine(output);
                    }
                    else 
                    {
                        sb.AppendLine("Команда ipconfig не вернула вывод.");
                    }

                    // Standard error text is appended only when non-empty, under its own label
                    // after the output.
                    if (!string.IsNullOrEmpty(error))
                    {
                        sb.AppendLine("Ошибки:");
                        sb.AppendLine(error);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Null tells CollectAsync that the run was cancelled, and any partial text already
                // in sb is dropped.
                return null;
            }
            catch (Exception ex)
            {
                // The message goes into the report after the header, while the full exception
                // text, including its stack trace, goes to the log.
                sb.AppendLine($"Ошибка при выполнении команды ipconfig: {ex.Message}");
                Logger.Log($"Ошибка в CollectIpConfigInfo: {ex}");
            }
            return sb.ToString();
        }
    }
} 
