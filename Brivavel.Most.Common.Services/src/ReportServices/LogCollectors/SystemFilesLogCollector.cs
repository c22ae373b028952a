/*
 * Builds a plain-text report on Windows system binaries. The report opens with dxdiag's version
 * and bitness and a DirectX level inferred from which d3d DLLs exist. It continues with a
 * fixed-width table of name, bitness tag, file version and MD5 for up to 500 matching files from
 * System32 and up to 500 from SysWOW64, merged and sorted by name. CollectAsync runs the blocking
 * scan on a thread-pool thread and wraps the text in a LogCollectionResult. Cancellation turns
 * into a null result; other failures are written into the report text. A file that fails to read
 * is logged and left out, and the scan continues.
 */
using Talritra;
using Exception = System.Exception;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.ReportServices.LogCollectors
{
    /// <summary>
    /// Сборщик информации о системных файлах из System32 и SysWOW64
    /// </summary>
    public class SystemFilesLogCollector : ILogCollector
    {
        /// <summary>
        /// Расширения файлов для сбора
        /// </summary>
        private static readonly HashSet<string> TargetExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".dll", ".exe", ".sys", ".ocx", ".tlb", ".drv"
        };

        /// <summary>
        /// Имя файла лога
        /// </summary>
        public string FileName => "SystemFilesInfo.txt";

        /// <summary>
        /// Описание сборщика
        /// </summary>
        public string Description => "Информация о файлах System32 и SysWOW64";

        /// <summary>
        /// Собирает информацию о системных файлах
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Результат сбора информации о системных файлах</returns>
        public async Task<LogCollectionResult> CollectAsync(CancellationToken cancellationToken)
        {
            // Every exit from here returns content under FileName except cancellation, which
            // returns null.
            try
            {
                // Выполняем сбор в фоновом потоке
                string systemFilesInfo = await Task.Run(() => CollectSystemFilesInfo(cancellationToken));

                // The inner scan always writes a header, so it returns an empty or null string
                // only when it was cancelled. In that case the token check in the else branch
                // throws and the method returns null, not the placeholder.
                if (!string.IsNullOrEmpty(systemFilesInfo))
                {
                    Logger.Log($"Информация о системных файлах собрана: ~{systemFilesInfo.Length} символов");

                    // A cancellation that arrives after the scan has finished is still honoured,
                    // and the collected text is dropped.
                    cancellationToken.ThrowIfCancellationRequested();
                    return LogCollectionResult.FromContent(systemFilesInfo, FileName);
                }
                else
                {
                    Logger.Log("Информация о системных файлах пуста или не собрана");

                    cancellationToken.ThrowIfCancellationRequested();
                    // Создаем файл с информацией об отсутствии данных
                    return LogCollectionResult.FromContent("=== Файлы System32/SysWOW64 ===\nИнформация отсутствует или недоступна.\n", FileName);
                }
            }
            catch (OperationCanceledException)
            {
                // Предполагаем, что LogCollectorService обработает отмену
                return null;
            }
            catch (Exception ex)
            {
                // The exception message goes both to the log and into the report file, so the
                // caller still receives a file.
                Logger.Log($"Ошибка при сборе информации о системных файлах: {ex.Message}");
                // Возвращаем файл с ошибкой
                return LogCollectionResult.FromContent($"=== Файлы System32/SysWOW64 ===\nОшибка при сборе информации: {ex.Message}\n", FileName);
            }
        }

        /// <summary>
        /// Собирает информацию о файлах System32 и SysWOW64
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Информация о системных файлах</returns>
        private string CollectSystemFilesInfo(CancellationToken cancellationToken)
        {
            // Stops before any work if cancellation was already requested.
            cancellationToken.ThrowIfCancellationRequested();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("=== Информация о файлах System32 и SysWOW64 ===");
            sb.AppendLine($"Собрано: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine();

            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Получаем информацию о dxdiag
                var (dxDiagVersion, is64Bit) = GetDxDiagInfo(cancellationToken);
                // A null FileVersion prints as "N/A". A missing dxdiag.exe yields ("N/A", false),
                // which prints as "N/A 32Bit".
                sb.AppendLine($"DxDiag Version: {dxDiagVersion ?? "N/A"} {(is64Bit ? "64Bit" : "32Bit")}");

                // Получаем информацию о DirectX версии
                string directXVersion = GetDirectXVersion(cancellationToken);
                sb.AppendLine($"DirectX Version: {directXVersion}");
                sb.AppendLine();

                // Определяем пути к папкам
                string system32Path = Environment.SystemDirectory; // C:\Windows\System32
                // SysWOW64 is built from the Windows folder. It is scanned only on a 64-bit OS and
                // only if it exists.
                string syswow64Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "SysWOW64"); // C:\Windows\SysWOW64

                sb.AppendLine("Файлы System32 и SysWOW64:");
                string headerFile = "File name";
                string headerBit = "Bit";
                string headerVersion = "Version";
                string headerMD5 = "MD5";

                cancellationToken.ThrowIfCancellationRequested();
                // Ширина колонок
                int widthFile = 70;
                // The Bit column is 3 wide, the length of "Bit", which fits "x64" and "x86"
                // exactly. The MD5 column holds 32 hex characters, two per byte of a 16-byte hash.
                int widthBit = headerBit.Length;
                int widthVersion = 50;
                int widthMD5 = 32; // Длина MD5

                // Columns are joined with " | ", and the dash row uses "-+-", so each plus sign
                // falls under a pipe.
                sb.AppendLine(headerFile.PadRight(widthFile) + " | " + headerBit.PadRight(widthBit) + " | " + headerVersion.PadRight(widthVersion) + " | " + headerMD5);
                sb.AppendLine(new string('-', widthFile) + "-+-" + new string('-', widthBit) + "-+-" + new string('-', widthVersion) + "-+-" + new string('-', widthMD5));

                cancellationToken.ThrowIfCancellationRequested();
                // Собираем информацию о файлах
                var fileInfoList = new List<(string name, string bit, string version, string md5)>();

                // Сканируем System32 (64-bit)
                if (Directory.Exists(system32Path))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // GetFiles lists the whole folder before filtering. Take(500) keeps the first
                    // 500 matches in the order GetFiles returns them. Sorting happens only after
                    // this cap, so which files survive depends on that order, not on their names.
                    var system32Files = Directory.GetFiles(system32Path, "*.*", SearchOption.TopDirectoryOnly)
                                                  .Where(f => TargetExtensions.Contains(Path.GetExtension(f)?.ToLowerInvariant() ?? ""))
                                                  .Take(500); // Ограничиваем количество

                    cancellationToken.ThrowIfCancellationRequested();
                    foreach (string file in system32Files)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // Cancellation inside this per-file block makes the whole method return
                        // null and discards the rows collected so far. Any other error only skips
                        // this file.
                        try
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            // Files of 0 bytes are skipped before the version and hash work, so
                            // they never appear in the table or the total.
                            FileInfo fileInfo = new FileInfo(file);

                            // Пропускаем пустые файлы (0 байт)
                            if (fileInfo.Length == 0)
                                continue;

                            // Получаем версию файла
                            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(file);
                            // A missing or empty FileVersion becomes "N/A". A longer value is cut
                            // to 50 characters; for example, a 60-character version becomes its
                            // first 47 characters plus "...".
                            string version = !string.IsNullOrEmpty(versionInfo.FileVersion) ? versionInfo.FileVersion : "N/A";

                            // Ограничиваем длину версии
                            if (version.Length > widthVersion)
                                version = version.Substring(0, widthVersion - 3) + "...";

                            // Вычисляем MD5 хеш
                            string md5 = CalculateMD5(file);

                            // Files from System32 are tagged by the OS bitness, without reading the
                            // file header.
                            fileInfoList.Add((Path.GetFileName(file), Environment.Is64BitOperatingSystem ? "x64" : "x86", version, md5));
                            cancellationToken.ThrowIfCancellationRequested();
                        }
                        catch (OperationCanceledException)
                        {
                            // Предполагаем, что LogCollectorService обработает отмену
                            return null;
                        }
                        catch (Exception ex)
                        {
                            Logger.Log($"Ошибка обработки файла {file}: {ex.Message}");
                        }
                    }
                }

                cancellationToken.ThrowIfCancellationRequested();

                // Сканируем SysWOW64 (32-bit)
                if (Environment.Is64BitOperatingSystem && Directory.Exists(syswow64Path))
                {
                    // Every SysWOW64 file gets the "x86" tag without its header being read. This
                    // folder has its own cap of 500, so the table can hold up to 1000 rows.
                    var syswow64Files = Directory.GetFiles(syswow64Path, "*.*", SearchOption.TopDirectoryOnly)
                                                 .Where(f => TargetExtensions.Contains(Path.GetExtension(f)?.ToLowerInvariant() ?? ""))
                                                 .Take(500); // Ограничиваем количество

                    cancellationToken.ThrowIfCancellationRequested();
                    foreach (string file in syswow64Files)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        try
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            FileInfo fileInfo = new FileInfo(file);

                            // Пропускаем пустые файлы (0 байт)
                            if (fileInfo.Length == 0)
                                continue;

                            // Получаем версию файла
                            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(file);
                            string version = !string.IsNullOrEmpty(versionInfo.FileVersion) ? versionInfo.FileVersion : "N/A";

                            // Ограничиваем длину версии
                            if (version.Length > widthVersion)
                                version = version.Substring(0, widthVersion - 3) + "...";

                            // Вычисляем MD5 хеш
                            string md5 = CalculateMD5(file);

                            // The tag is fixed at "x86", so a name that exists in both folders
                            // shows up as two rows told apart by the Bit column.
                            fileInfoList.Add((Path.GetFileName(file), "x86", version, md5));
                            cancellationToken.ThrowIfCancellationRequested();
                        }
                        catch (OperationCanceledException)
                        {
                            // Предполагаем, что LogCollectorService обработает отмену
                            return null;
                        }
                        catch (Exception ex)
                        {
                            Logger.Log($"Ошибка обработки файла {file}: {ex.Message}");
                        }
                    }
                }

                // Case-insensitive ordinal sort by name merges the two folders. List.Sort is not
                // stable, so the order of two rows with the same name is not fixed.
                fileInfoList.Sort((x, y) => string.Compare(x.name, y.name, StringComparison.OrdinalIgnoreCase));

                cancellationToken.ThrowIfCancellationRequested();
                // Выводим информацию
                foreach (var fileInfo in fileInfoList)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Names longer than 70 characters are cut to their first 67 plus "...", which
                    // keeps the pipes aligned.
                    string fileNameTruncated = fileInfo.name.Length > widthFile
                        ? fileInfo.name.Substring(0, widthFile - 3) + "..."
                        : fileInfo.name;

                    // The MD5 column is last and is not padded. A failed hash prints as "N/A" and
                    // does not disturb the alignment.
                    sb.AppendLine(fileNameTruncated.PadRight(widthFile) + " | " +
                                 fileInfo.bit.PadRight(widthBit) + " | " +
                                 fileInfo.version.PadRight(widthVersion) + " | " +
                                 fileInfo.md5);
                }

                sb.AppendLine();
                // The total counts the rows written, which excludes skipped and failed files.
                sb.AppendLine($"Всего файлов: {fileInfoList.Count}");
            }
            catch (OperationCanceledException)
            {
                // Предполагаем, что LogCollectorService обработает отмену
                return null;
            }
            catch (Exception ex)
            {
                // For a non-cancellation failure, the partial table stays in the report with this
                // error line appended. The full exception text goes only to the log.
                sb.AppendLine($"Ошибка при сборе информации: {ex.Message}");
                Logger.Log($"Ошибка в CollectSystemFilesInfo: {ex}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Получает информацию о dxdiag
        /// </summary>
        private (string version, bool is64Bit) GetDxDiagInfo(CancellationToken cancellationToken)
        {
            // This check sits outside the try and can end the scan. A cancellation raised inside
            // the try is caught by the general catch and gives ("N/A", false) instead.
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                string dxDiagPath = Path.Combine(Environment.SystemDirectory, "dxdiag.exe");
                cancellationToken.ThrowIfCancellationRequested();
                if (File.Exists(dxDiagPath))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(dxDiagPath);
                    // Bitness is taken from the path and the OS, not from the file header. For
                    // dxdiag in System32 it equals Environment.Is64BitOperatingSystem.
                    bool is64Bit = Is64BitExecutable(dxDiagPath);
                    return (versionInfo.FileVersion, is64Bit);
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка получения информации о DxDiag: {ex.Message}");
            }

            return ("N/A", false);
        }

        /// <summary>
        /// Проверяет, является ли исполняемый файл 64-битным
        /// </summary>
        private bool Is64BitExecutable(string filePath)
        {
            // A path containing "SysWOW64" in any letter case returns false. Any other path
            // returns the OS bitness.
            try
            {
                // Если файл в папке SysWOW64, это 32-битный файл
                if (filePath.IndexOf("SysWOW64", StringComparison.OrdinalIgnoreCase) >= 0)
                    return false;

                // В противном случае, определяем по разрядности ОС
                return Environment.Is64BitOperatingSystem && filePath.IndexOf("SysWOW64", StringComparison.OrdinalIgnoreCase) < 0;
            }
            catch
            {
                // If the path check throws, the OS bitness is used.
                return Environment.Is64BitOperatingSystem;
            }
        }

        /// <summary>
        /// Получает версию DirectX
        /// </summary>
        private string GetDirectXVersion(CancellationToken cancellationToken)
        {
            // Checks d3d12, d3d11, d3d10 and d3d9 in System32 in that order and reports the first
            // DLL found. It returns "Unknown" when none exists. A cancellation inside is caught
            // here, logged, and also gives "Unknown"; the caller's next token check then stops the
            // scan.
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Проверяем наличие основных DirectX компонентов
                string system32Path = Environment.SystemDirectory;

                // DirectX 12
                if (File.Exists(Path.Combine(system32Path, "d3d12.dll")))
                    return "DirectX 12";

                cancellationToken.ThrowIfCancellationRequested();
                // DirectX 11
                if (File.Exists(Path.Combine(system32Path, "d3d11.dll")))
                    return "DirectX 11";

                cancellationToken.ThrowIfCancellationRequested();
                // DirectX 10
                if (File.Exists(Path.Combine(system32Path, "d3d10.dll")))
                    return "DirectX 10";

                cancellationToken.ThrowIfCancellationRequested();
                // DirectX 9
                if (File.Exists(Path.Combine(system32Path, "d3d9.dll")))
                    return "DirectX 9";

                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка определения версии DirectX: {ex.Message}");
            }

            return "Unknown";
        }

        /// <summary>
        /// Вычисляет MD5 хеш файла
        /// </summary>
        private string CalculateMD5(string filePath)
        {
            // The whole file is read through a stream. On any failure, such as a locked or
            // unreadable file, the method logs and returns "N/A" instead of throwing.
            try
            {
                using (MD5 md5 = MD5.Create())
                {
                    using (FileStream stream = File.OpenRead(filePath))
                    {
                        byte[] hash = md5.ComputeHash(stream);
                        // BitConverter produces uppercase pairs joined by dashes, such as "AB-CD".
                        // Removing the dashes and lowercasing gives 32 lowercase hex characters.
                        return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка вычисления MD5 для {filePath}: {ex.Message}");
                return "N/A";
            }
        }
    }
}
