/*
 * Produces installedMods.txt from text that an IModificationsDataProvider generates, and writes a
 * fixed "data unavailable" text instead when there is no provider, the provider returns an empty
 * string, or it throws. A cancel during generation gives a null result.
 */
using Brivavel.Most.Common.Services;
using Talritra;
using Exception = System.Exception;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Brivavel.Most.Common.Services.ReportServices.LogCollectors
{
    /// <summary>
    /// Сборщик отчета об установленных модификациях
    /// </summary>
    public class InstalledModsCollector : ILogCollector
    {
        /// <summary>
        /// May be null. In that case each collection goes straight to the fallback text.
        /// </summary>
        private readonly IModificationsDataProvider? _dataProvider;

        public string FileName => "installedMods.txt";
        public string Description => "Список установленных модификаций";

        public InstalledModsCollector(IModificationsDataProvider? dataProvider)
        {
            _dataProvider = dataProvider;
        }

        public async Task<LogCollectionResult> CollectAsync(CancellationToken cancellationToken)
        {
            if (_dataProvider == null)
            {
                Logger.Log($"Провайдер данных не доступен для генерации {FileName}");
                // This call is outside the try, so with a cancelled token its
                // OperationCanceledException leaves CollectAsync instead of turning into null.
                return CreateFallbackContent(cancellationToken);
            }

            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                string modsLogContent = await _dataProvider.GenerateInstalledModsLogAsync(cancellationToken);
                
                // Null and empty output are both treated as no data.
                if (!string.IsNullOrEmpty(modsLogContent))
                {
                    return LogCollectionResult.FromContent(modsLogContent, FileName);
                }
                else
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    return CreateFallbackContent(cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // Отмененная операция - это нормально, просто возвращаем null
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка генерации installedMods.txt: {ex.Message}");
                // The fallback text does not include the exception; only the log receives its
                // message.
                return CreateFallbackContent(cancellationToken);
            }
        }

        /// <summary>
        /// Checks the token before building the text, so even the fallback path honours a cancel.
        /// </summary>
        private LogCollectionResult CreateFallbackContent(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            string fallbackContent = $"=== Установленные модификации ===\nДанные недоступны.\n";
            return LogCollectionResult.FromContent(fallbackContent, FileName);
        }
    }
}
