/*
 * Reads installed-program entries from three Uninstall registry keys and renders them as an
 * aligned text table for InstalledPrograms.txt. CollectAsync runs CollectInstalledProgramsInfo on
 * the thread pool, then wraps the returned text in a content result, a placeholder or an error
 * text. The worker gathers (name, version, date) tuples key by key, logging and skipping failures
 * per key or per subkey, then sorts them and pads the name and version columns to widths computed
 * from the data. Cancellation is checked between steps and surfaces either as a null return from
 * the worker or as a thrown exception, and CollectAsync turns both into a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Win32;
using Talritra;
using Exception = System.Exception;

namespace Brivavel.Most.Common.Services.ReportServices.LogCollectors
{
    /// <summary>
    /// Lists programs from the 64-bit, 32-bit (WOW6432Node) and per-user Uninstall registry keys,
    /// sorted by display name.
    /// </summary>
    public class InstalledProgramsLogCollector : ILogCollector
    {
        public string FileName => "InstalledPrograms.txt";

        public string Description => "Список установленных программ";

        public async Task<LogCollectionResult> CollectAsync(CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                
                // Inner cancellation makes CollectInstalledProgramsInfo return null. That null is
                // then reported as an empty result, not as a cancellation.
                var installedProgramsInfo = await Task.Run(() => CollectInstalledProgramsInfo(cancellationToken), cancellationToken);
                // The worker's text always starts with a header, so it is empty only when the
                // worker returned null from one of its cancellation catches.
                if (!string.IsNullOrEmpty(installedProgramsInfo))
                {
                    Logger.Log($"Информация об установленных программах собрана: ~{installedProgramsInfo.Length} символов");
                    cancellationToken.ThrowIfCancellationRequested();
                    return LogCollectionResult.FromContent(installedProgramsInfo, FileName);
                }
                else
                {
                    Logger.Log("Информация об установленных программах пуста или не собрана");
                    // A null result means the token was cancelled, so this check throws and
                    // CollectAsync returns null; the placeholder is written only if the token is
                    // not cancelled.
                    cancellationToken.ThrowIfCancellationRequested();
                    return LogCollectionResult.FromContent($"=== Установленные программы ===\nИнформация отсутствует или недоступна.\n", FileName);
                }
            }
            catch (OperationCanceledException)
            {
                // Отмененная операция - это нормально, просто возвращаем null
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка при сборе информации об установленных программах: {ex.Message}");
                // Any other failure, such as a fault surfacing from Task.Run, still yields a file,
                // with the exception message in its text.
                return LogCollectionResult.FromContent($"=== Установленные программы ===\nОшибка при сборе информации: {ex.Message}\n", FileName);
            }
        }

        /// <summary>
        /// Returns the full report text, or null when cancellation is caught inside the key loops;
        /// the checks after the loops throw instead of returning null.
        /// </summary>
        private string CollectInstalledProgramsInfo(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var sb = new StringBuilder();
            sb.AppendLine("=== Установленные программы Windows ===");
            sb.AppendLine($"Собрано: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine();

            // Entries are not de-duplicated. A program registered under more than one key appears
            // once per key.
            List<(string displayName, string? displayVersion, string? installDate)> programs = new List<(string, string?, string?)>();

            // Each entry pairs a hive tag with a subkey path; any tag other than HKLM maps to
            // HKEY_CURRENT_USER below.
            var paths = new List<(string hiveKeyName, string relativePath)>
            {
                ("HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"),
                ("HKLM", @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"),
                ("HKCU", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall")
            };

            foreach (var pathInfo in paths)
            {
                var (hiveKeyName, relativePath) = pathInfo;
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    // Disposing these static hive keys in the using block is tolerated by the
                    // registry API. A missing subkey gives a null uninstallKey and is skipped.
                    using (RegistryKey? baseKey = hiveKeyName == "HKLM" ? Registry.LocalMachine : Registry.CurrentUser)
                    using (RegistryKey? uninstallKey = baseKey?.OpenSubKey(relativePath, false))
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // continue leaves the using blocks, so uninstallKey is disposed before the
                        // next path is tried.
                        if (uninstallKey == null) continue;

                        foreach (string subKeyName in uninstallKey.GetSubKeyNames())
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            try
                            {
                                using (RegistryKey? appKey = uninstallKey.OpenSubKey(subKeyName, false))
                                {
                                    cancellationToken.ThrowIfCancellationRequested();
                                    // OpenSubKey returns null when the named subkey does not
                                    // exist, for example if it was removed after GetSubKeyNames
                                    // listed it.
                                    if (appKey == null) continue;

                                    string? displayName = appKey.GetValue("DisplayName")?.ToString();
                                    // Entries without DisplayName, such as updates and components,
                                    // are skipped.
                                    if (string.IsNullOrEmpty(displayName))
                                    {
                                        continue; 
                                    }

                                    // A missing version becomes "N/A" here, so every stored tuple
                                    // has a non-null version.
                                    string? displayVersion = appKey.GetValue("DisplayVersion")?.ToString() ?? "N/A";
                                    

                                    // GetValue returns null for a missing value; ToString turns a
                                    // typed value into text before the date parse.
                                    string? installDateString = appKey.GetValue("InstallDate")?.ToString();
                                    string? formattedDate = "N/A";
                                    if (!string.IsNullOrEmpty(installDateString))
                                    {
                                        // InstallDate is normally yyyyMMdd, for example 20230115
                                        // becomes 2023-01-15. Other formats are kept as they are.
                                        if (DateTime.TryParseExact(installDateString, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DateTime parsedDate))
                                        {
                                            formattedDate = parsedDate.ToString("yyyy-MM-dd");
                                        }
                                        else
                                        {
                                            formattedDate = installDateString; 
                                        }
                                    }
                                    programs.Add((displayName, displayVersion, formattedDate));
                                }
                            }
                            catch (OperationCanceledException)
                            {
                                // Returning null from inside the loops ends collection with no
                                // partial output.
                                return null;
                            }
                            catch (Exception subKeyEx)
                            {
                                // A failing subkey is logged and skipped, and the loop goes on
                                // with the next subkey of the same key.
                                Logger.Log($"Ошибка при чтении подключа {subKeyName} в {hiveKeyName}\\{relativePath}: {subKeyEx.Message}");
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    return null;
                }
                catch (UnauthorizedAccessException)
                {
                     // Per-subkey errors are caught inside, so this catch sees only failures from
                     // opening the Uninstall key or listing its subkeys; the remaining paths are
                     // still read and entries already added stay in the list.
                     Logger.Log($"Доступ запрещен к разделу реестра: {hiveKeyName}\\{relativePath}");
                }
                catch (Exception pathEx)
                {
                    Logger.Log($"Ошибка при доступе к разделу реестра {hiveKeyName}\\{relativePath}: {pathEx.Message}");
                }
            }

            // A cancel after the loops throws here rather than returning null; the exception
            // leaves Task.Run and CollectAsync's OperationCanceledException catch returns null.
            cancellationToken.ThrowIfCancellationRequested();

            if (programs.Any())
            {
                // OrderBy uses the current culture's string comparison.
                var sortedPrograms = programs.OrderBy(p => p.displayName).ToList();
                
                string headerProg = "Имя программы";
                string headerVer = "Версия";
                string headerDate = "Дата установки";
                
                // The name column is at least the header width and at most 60 characters. Longer
                // names overflow and break the alignment of that row.
                int maxProgramNameLength = Math.Max(headerProg.Length, Math.Min(60, sortedPrograms.Max(p => p.displayName?.Length ?? 0)));
                // For example, a longest version of 10.0.19041 gives width 10, while a list where
                // every version is "N/A" keeps the header width of 6.
                int maxProgramVersionLength = Math.Max(headerVer.Length, sortedPrograms.Max(p => p.displayVersion?.Length ?? 0));
                // Dates formatted as yyyy-MM-dd are 10 characters, shorter than the 14-character
                // header, so this width exceeds 14 only for a longer unparsed InstallDate string.
                int maxProgramDateLength = Math.Max(headerDate.Length, sortedPrograms.Max(p => p.installDate?.Length ?? 0));
                
                // The last column is not padded, so trailing spaces are avoided. Its width is only
                // used for the separator line.
                sb.AppendLine($"{headerProg.PadRight(maxProgramNameLength)} | {headerVer.PadRight(maxProgramVersionLength)} | {headerDate}");
                // The dashes match each column width and "-+-" lines up with " | " in the rows;
                // with widths 13, 6 and 14 the line is 13 dashes, -+-, 6 dashes, -+-, 14 dashes.
                sb.AppendLine($"{new string('-', maxProgramNameLength)}-+-{new string('-', maxProgramVersionLength)}-+-{new string('-', maxProgramDateLength)}");

                foreach (var program in sortedPrograms)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    string name = program.displayName ?? "N/A";
                    string version = program.displayVersion ?? "N/A";
                    string date = program.installDate ?? "N/A";

                    sb.AppendLine($"{name.PadRight(maxProgramNameLength)} | {version.PadRight(maxProgramVersionLength)} | {date}");
                }
                sb.AppendLine();
                // The count includes every stored entry, so a program listed under two keys adds
                // two.
                sb.AppendLine($"Всего программ: {sortedPrograms.Count}");
                cancellationToken.ThrowIfCancellationRequested();
            }
            else
            {
                // Reached when no key yielded a named entry, including when every key was missing
                // or inaccessible.
                sb.AppendLine("Общее: Записи об установленных программах не найдены или недоступны.");
                cancellationToken.ThrowIfCancellationRequested();
            }

            return sb.ToString();
        }
    }
} 
