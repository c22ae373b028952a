/*
 * Builds a plain-text report of the physical disks that WMI lists in Win32_DiskDrive, with model,
 * serial number, interface, size and each disk's partitions, and returns it as the content of
 * DiskSmart.txt. CollectAsync runs the blocking WMI work on a pool thread through Task.Run and
 * wraps the text in a LogCollectionResult; if anything escapes, it returns a short error text
 * under the same file name instead. Cancellation is checked before each query and each drive and
 * is rethrown through every catch, so a cancelled run ends as a null result from CollectAsync. A
 * failure on one drive or its partitions is written into the text, and the report goes on.
 */
using System;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.Management;
using Talritra;
using Exception = System.Exception;

namespace Brivavel.Most.Common.Services.ReportServices.LogCollectors
{
    public class DiskSmartLogCollector : ILogCollector
    {
        public string FileName => "DiskSmart.txt";

        public string Description => "Информация S.M.A.R.T. о дисках";

        /// <summary>
        /// Returns content for FileName in every outcome except cancellation, which yields null.
        /// </summary>
        public async Task<LogCollectionResult> CollectAsync(CancellationToken cancellationToken)
        {
            try
            {
                // If the token is already cancelled, Task.Run gives a cancelled task; its
                // TaskCanceledException derives from OperationCanceledException, so the
                // null-returning handler catches it.
                var smartInfo = await Task.Run(() => CollectSmartInfo(cancellationToken), cancellationToken);
                if (!string.IsNullOrEmpty(smartInfo))
                {
                    Talritra.Logger.Log($"Информация S.M.A.R.T. собрана: ~{smartInfo.Length} символов");
                    return LogCollectionResult.FromContent(smartInfo, FileName);
                }
                else
                {
                    Talritra.Logger.Log("Информация S.M.A.R.T. пуста или не собрана");
                    return LogCollectionResult.FromContent($"=== Информация S.M.A.R.T. ===\nИнформация отсутствует или недоступна.\n", FileName);
                }
            }
            catch (OperationCanceledException)
            {
                // Отмененная операция - это нормально, просто возвращаем null
                return null;
            }
            catch (Exception ex)
            {
                Talritra.Logger.Log($"Ошибка при сборе информации S.M.A.R.T.: {ex.Message}");
                // Any other failure still yields a result, with the exception message embedded in
                // the text.
                return LogCollectionResult.FromContent($"=== Информация S.M.A.R.T. ===\nОшибка при сборе информации: {ex.Message}\n", FileName);
            }
        }

        /// <summary>
        /// The header, the local timestamp and the administrator flag are written before the try,
        /// so they appear even when the WMI query fails and only an error line follows.
        /// </summary>
        private string CollectSmartInfo(CancellationToken cancellationToken)
        {
            var sb = new StringBuilder();
            sb.AppendLine("=== Информация S.M.A.R.T. о дисках ===");
            sb.AppendLine($"Собрано: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine();

            // The flag is only reported. The same queries run either way.
            bool isAdmin = IsAdministrator();
            sb.AppendLine($"Запущено с правами администратора: {(isAdmin ? "Да" : "Нет")}");
            sb.AppendLine();

            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                
                // Queries every property of every Win32_DiskDrive instance in the root\CIMV2
                // namespace.
                using (var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DiskDrive"))
                using (var reg = cancellationToken.Register(() => { try { searcher?.Dispose(); } catch { } }))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    ManagementObjectCollection results = searcher.Get();
                    // Set only when a drive's block completes. With no drives, or when every drive
                    // fails, the report ends with the "unavailable" line.
                    bool foundData = false;

                    foreach (ManagementObject drive in results)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        
                        try
                        {
                            // Each WMI property may be null, so each has a fallback. The serial
                            // number is trimmed of surrounding whitespace.
                            string deviceId = drive["DeviceID"]?.ToString() ?? "N/A";
                            string model = drive["Model"]?.ToString() ?? "N/A";
                            string serialNumber = drive["SerialNumber"]?.ToString()?.Trim() ?? "N/A";
                            string interfaceType = drive["InterfaceType"]?.ToString() ?? "N/A";
                            string size = drive["Size"]?.ToString() ?? "0";
                            
                            ulong sizeBytes = 0;
                            // A missing Size becomes "0", and text that does not parse also leaves
                            // 0. Either way the size prints as "0 Байт (0 байт)".
                            if (ulong.TryParse(size, out ulong parsedSize))
                            {
                                sizeBytes = parsedSize;
                            }

                            string sizeFormatted = FormatBytes(sizeBytes);

                            sb.AppendLine($"--- Диск: {deviceId} ---");
                            sb.AppendLine($"  Модель: {model}");
                            sb.AppendLine($"  Серийный номер: {serialNumber}");
                            sb.AppendLine($"  Интерфейс: {interfaceType}");
                            sb.AppendLine($"  Размер: {sizeFormatted} ({sizeBytes} байт)");
                            sb.AppendLine();

                            try
                            {
                                // WQL string literals need backslashes doubled. For example, a
                                // DeviceID of \\.\PHYSICALDRIVE0 is written into the query as
                                // \\\\.\\PHYSICALDRIVE0.
                                using (var partSearcher = new ManagementObjectSearcher(
                                    $"ASSOCIATORS OF {{Win32_DiskDrive.DeviceID='{deviceId.Replace("\\", "\\\\")}'}} WHERE AssocClass = Win32_DiskDriveToDiskPartition"))
                                {
                                    cancellationToken.ThrowIfCancellationRequested();
                                    
                                    var partitions = partSearcher.Get();
                                    // With no associated partitions, the "Разделы" header is left
                                    // out entirely.
                                    if (partitions.Count > 0)
                                    {
                                        sb.AppendLine("  Разделы:");
                                        foreach (ManagementObject partition in partitions)
                                        {
                                            string partDeviceId = partition["DeviceID"]?.ToString() ?? "N/A";
                                            string partSize = partition["Size"]?.ToString() ?? "0";
                                            
                                            ulong partSizeBytes = 0;
                                            if (ulong.TryParse(partSize, out ulong parsedPartSize))
                                            {
                                                partSizeBytes = parsedPartSize;
                                            }
                                            
                                            string partSizeFormatted = FormatBytes(partSizeBytes);
                                            sb.AppendLine($"    {partDeviceId}: {partSizeFormatted}");
                                        }
                                        sb.AppendLine();
                                    }
                                }
                            }
                            catch (OperationCanceledException)
                            {
                                Talritra.Logger.Log("Сбор отменен");
                                // Rethrowing keeps a cancel from being handled by the general
                                // catch below, which would record it as a partition error.
                                throw;
                            }
                            catch (Exception partEx)
                            {
                                // A partition failure is written under its drive, and the drive
                                // still counts as found.
                                sb.AppendLine($"  Ошибка получения информации о разделах: {partEx.Message}");
                                sb.AppendLine();
                            }

                            foundData = true;
                        }
                        catch (OperationCanceledException)
                        {
                            Talritra.Logger.Log("Сбор отменен");
                            throw;
                        }
                        catch (Exception driveEx)
                        {
                            // Reads DeviceID again, because the local copy is scoped to the try
                            // block.
                            sb.AppendLine($"Ошибка обработки диска {drive["DeviceID"]}: {driveEx.Message}");
                            sb.AppendLine();
                        }
                    }

                    if (!foundData)
                    {
                        sb.AppendLine("Информация о дисках недоступна.");
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Talritra.Logger.Log("Сбор отменен");
                throw;
            }
            catch (ManagementException mgmtEx)
            {
                // WMI errors are caught ahead of the general handler so the text can add a hint
                // about rights and WMI health.
                sb.AppendLine($"Ошибка WMI при получении информации о дисках: {mgmtEx.Message}");
                sb.AppendLine("Это может быть связано с недостаточными правами или проблемами в системе WMI.");
            }
            catch (UnauthorizedAccessException accessEx)
            {
                sb.AppendLine($"Доступ запрещен при получении информации о дисках: {accessEx.Message}");
                sb.AppendLine("Для полного доступа к информации S.M.A.R.T. могут потребоваться права администратора.");
            }
            catch (Exception ex)
            {
                sb.AppendLine($"Общая ошибка при получении информации о дисках: {ex.Message}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Any failure while reading the current Windows identity counts as not an administrator.
        /// </summary>
        private bool IsAdministrator()
        {
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or the suffix reaches TB. For example,
        /// 1536 becomes "1.5 KB" and 1073741824 becomes "1 GB"; values past 1024 TB stay in TB.
        /// </summary>
        private string FormatBytes(ulong bytes)
        {
            if (bytes == 0) return "0 Байт";
            
            string[] suffix = { "Байт", "KB", "MB", "GB", "TB" };
            double dblBytes = bytes;
            int i = 0;
            
            for (i = 0; dblBytes >= 1024 && i < suffix.Length - 1; i++, dblBytes /= 1024)
            {
            }
            
            return $"{dblBytes:0.##} {suffix[i]}";
        }
    }
}
