/*
 * Builds a plain-text report of the newest Warning and Error entries from the System and
 * Application event logs, one table per log. Each log gets its own section whether it is missing,
 * empty, has no matches, is access-denied or fails to read, and the next log is still read.
 * CollectAsync runs the blocking read on a thread-pool thread and wraps the text in a
 * LogCollectionResult. Cancellation anywhere after the start gives a null result.
 */
using Talritra;
using Exception = System.Exception;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.ReportServices.LogCollectors
{
    /// <summary>
    /// Сборщик системных событий Windows (предупреждения и ошибки)
    /// </summary>
    public class WindowsEventsLogCollector : ILogCollector
    {
        /// <summary>
        /// Имя файла лога
        /// </summary>
        public string FileName => "WindowsEvents.log";

        /// <summary>
        /// Описание сборщика
        /// </summary>
        public string Description => "Системные события Windows";

        /// <summary>
        /// Собирает системные события Windows
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Результат сбора системных событий</returns>
        public async Task<LogCollectionResult> CollectAsync(CancellationToken cancellationToken)
        {
            // This check is outside the try. A token that is already cancelled therefore makes
            // CollectAsync throw OperationCanceledException instead of returning null.
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                // Выполняем сбор в фоновом потоке
                string eventsInfo = await Task.Run(() => CollectWindowsEvents(cancellationToken));

                // The inner method always writes a header, so an empty or null string means it was
                // cancelled. The token check in the else branch then throws, and the method
                // returns null.
                if (!string.IsNullOrEmpty(eventsInfo))
                {
                    Logger.Log($"Информация о системных событиях собрана: ~{eventsInfo.Length} символов");

                    cancellationToken.ThrowIfCancellationRequested();
                    return LogCollectionResult.FromContent(eventsInfo, FileName);
                }
                else
                {
                    Logger.Log("Информация о системных событиях пуста или не собрана");

                    cancellationToken.ThrowIfCancellationRequested();
                    // Создаем файл с информацией об отсутствии данных
                    return LogCollectionResult.FromContent("=== Системные события Windows ===\nИнформация отсутствует или недоступна.\n", FileName);
                }
            }
            catch (OperationCanceledException)
            {
                // Предполагаем, что LogCollectorService обработает отмену
                return null;
            }
            catch (Exception ex)
            {
                // The error text goes both to the log and into the returned file content.
                Logger.Log($"Ошибка при сборе информации о системных событиях: {ex.Message}");
                // Возвращаем файл с ошибкой
                return LogCollectionResult.FromContent($"=== Системные события Windows ===\nОшибка при сборе информации: {ex.Message}\n", FileName);
            }
        }

        /// <summary>
        /// Собирает системные события Windows
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Информация о системных событиях</returns>
        private string CollectWindowsEvents(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("=== Системные события Windows (предупреждения и ошибки) ===");
            sb.AppendLine($"Собрано: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine();

            // Определяем целевые журналы
            List<string> logNames = new List<string>();
            // The order of this list sets the order of the report sections: System first, then
            // Application.
            logNames.Add("System");
            logNames.Add("Application");

            cancellationToken.ThrowIfCancellationRequested();
            // Определяем типы событий, которые нужно собирать
            List<EventLogEntryType> entryTypesToCollect = new List<EventLogEntryType> { EventLogEntryType.Warning, EventLogEntryType.Error };
            // The limit applies per log and after filtering by type, so a report holds at most 200
            // event rows.
            int entriesToCollect = 100; // Количество последних записей для сбора

            // Set only when at least one log has matching entries. It decides whether the closing
            // summary line is written.
            bool anyEventsFound = false; // Флаг, был ли сбор событий

            cancellationToken.ThrowIfCancellationRequested();
            // Проходим по журналам
            foreach (string logName in logNames)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // A missing log gets a short section and the loop moves on to the next name.
                    if (!EventLog.Exists(logName))
                    {
                        sb.AppendLine($"--- Журнал '{logName}' не существует на этой системе ---");
                        sb.AppendLine();
                        continue;
                    }

                    cancellationToken.ThrowIfCancellationRequested();
                    using (EventLog eventLog = new EventLog(logName))
                    {
                        // The query below enumerates every entry in the log to filter and sort it,
                        // so the time taken grows with the full log size, not with the 100 rows
                        // kept. Entries are ordered newest first by TimeGenerated.
                        EventLogEntryCollection entries = eventLog.Entries;

                        // Проверяем, есть ли записи вообще
                        if (entries.Count == 0)
                        {
                            sb.AppendLine($"--- Журнал '{logName}' пуст ---");
                            sb.AppendLine();
                            continue;
                        }

                        // Фильтруем записи по типу и берем последние N
                        List<EventLogEntry> recentEvents = entries.Cast<EventLogEntry>()
                            .Where(entry => entryTypesToCollect.Contains(entry.EntryType))
                            .OrderByDescending(entry => entry.TimeGenerated)
                            .Take(entriesToCollect)
                            .ToList();

                        cancellationToken.ThrowIfCancellationRequested();
                        if (recentEvents.Any())
                        {
                            anyEventsFound = true; // Устанавливаем флаг
                            // The count shown is the real number kept, which can be less than 100.
                            sb.AppendLine($"--- Журнал '{logName}' (последние {recentEvents.Count} предупреждений/ошибок) ---");

                            // Заголовки колонок
                            string headerTime = "Время";
                            string headerType = "Тип";
                            string headerSource = "Источник";
                            string headerId = "ID";
                            string headerMessage = "Сообщение";

                            // Ширина колонок
                            int widthTime = Math.Max(headerTime.Length, "yyyy-MM-dd HH:mm:ss".Length);
                            // Evaluates to 7: the longest collected type name, "Warning", is
                            // longer than "Error" and than the header.
                            int widthType = Math.Max(headerType.Length, entryTypesToCollect.Max(t => t.ToString().Length));
                            int widthSource = Math.Max(headerSource.Length, 20); // Минимальная длина для источника
                            int widthId = Math.Max(headerId.Length, 10); // Для ID
                            // Messages may be up to 5000 characters wide, but Math.Min keeps the
                            // separator under this column at 80 dashes.
                            int widthMessage = 5000; // Для сообщения

                            cancellationToken.ThrowIfCancellationRequested();
                            sb.AppendLine(headerTime.PadRight(widthTime) + " | " + headerType.PadRight(widthType) + " | " + headerSource.PadRight(widthSource) + " | " + headerId.PadRight(widthId) + " | " + headerMessage);
                            sb.AppendLine(new string('-', widthTime) + "-+-" + new string('-', widthType) + "-+-" + new string('-', widthSource) + "-+-" + new string('-', widthId) + "-+-" + new string('-', Math.Min(widthMessage, 80)));

                            cancellationToken.ThrowIfCancellationRequested();
                            foreach (EventLogEntry entry in recentEvents)
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                // TimeGenerated is local time, printed in the same 19-character
                                // pattern used for the column width.
                                string time = entry.TimeGenerated.ToString("yyyy-MM-dd HH:mm:ss");
                                string type = entry.EntryType.ToString();

                                cancellationToken.ThrowIfCancellationRequested();
                                // Sources longer than 20 characters are cut to 17 plus "...".
                                string source = entry.Source.Length > widthSource ? entry.Source.Substring(0, widthSource - 3) + "..." : entry.Source;
                                // The ID column shows InstanceId.
                                string id = entry.InstanceId.ToString();
                                string message = entry.Message ?? "N/A";

                                // Сокращаем длину сообщения для отображения в табличном формате
                                // Удаляем переносы строк и заменяем их на пробелы
                                message = message.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
                                // Line breaks are flattened so that each event stays on one report
                                // line. A 6000-character message, for example, becomes its first
                                // 4997 characters plus "...".
                                if (message.Length > widthMessage)
                                {
                                    message = message.Substring(0, widthMessage - 3) + "...";
                                }

                                cancellationToken.ThrowIfCancellationRequested();
                                sb.AppendLine(time.PadRight(widthTime) + " | " + type.PadRight(widthType) + " | " + source.PadRight(widthSource) + " | " + id.PadRight(widthId) + " | " + message);
                            }
                            cancellationToken.ThrowIfCancellationRequested();
                            sb.AppendLine(); // Пустая строка после таблицы
                        }
                        else
                        {
                            // The log has entries, but none of them is a Warning or an Error.
                            cancellationToken.ThrowIfCancellationRequested();
                            sb.AppendLine($"--- Журнал '{logName}' ---");
                            sb.AppendLine("  Нет недавних предупреждений или ошибок.");
                            sb.AppendLine();
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Предполагаем, что LogCollectorService обработает отмену
                    return null;
                }
                catch (SecurityException)
                {
                    // Это логирование будет видно в файле, если один из журналов недоступен
                    sb.AppendLine($"--- Журнал '{logName}' ---");
                    // Access denied on one log affects only that log's section; the loop goes on
                    // to the next log.
                    sb.AppendLine("  Доступ запрещен (недостаточно прав для чтения журнала событий).");
                    sb.AppendLine();
                }
                catch (Exception ex)
                {
                    // Логируем ошибку чтения конкретного журнала в файл
                    sb.AppendLine($"--- Журнал '{logName}' ---");
                    // Any other read failure is written into the report for that log only, not to
                    // the application log.
                    sb.AppendLine($"  Ошибка при чтении журнала: {ex.Message}");
                    sb.AppendLine();
                }
            }

            // Общая сводка, если событий не найдено
            if (!anyEventsFound) // Используем флаг
            {
                // Also written when every log was missing, empty or unreadable, because the flag
                // is set only where matching entries were found.
                sb.AppendLine("Общее: Недавние системные предупреждения или ошибки не найдены.");
            }

            return sb.ToString();
        }
    }
}
