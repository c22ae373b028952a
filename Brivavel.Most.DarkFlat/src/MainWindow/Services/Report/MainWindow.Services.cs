/*
 * Supplies the report system with an installed-mods listing and a client path, both read from the
 * client object reached through the Modifications view. Both public methods go through
 * GetClientAsync, which resolves the view through a lazily filled cache held in two fields.
 * ResetCache clears that cache so the next call asks AppContext again. Each public method catches
 * exceptions, logs them and returns an empty string instead.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.DarkFlat.MainWindow.Services.Report;

/// <summary>
/// Поставщик данных о модах из Modifications.View для новой системы отчетов
/// </summary>
public class ModificationsDataProvider : Brivavel.Most.Common.Services.ReportServices.IModificationsDataProvider
{
    /// <summary>
    /// Holds the last resolved view; it counts as a cache hit only while _isViewInitialized is
    /// true.
    /// </summary>
    private Modifications.View? _cachedModificationsView;
    private bool _isViewInitialized = false;
    
    /// <summary>
    /// The supplied view is stored, but the flag stays false, so the first lookup replaces it with
    /// the view taken from AppContext.
    /// </summary>
    public ModificationsDataProvider(Modifications.View modificationsView)
    {
        _cachedModificationsView = modificationsView;
        Talritra.Logger.Log($"ModificationsDataProvider создан. Modifications.View: {modificationsView != null}");
    }
    
    /// <summary>
    /// Returns the report text, or an empty string when no client is found or any step throws.
    /// </summary>
    public async Task<string> GenerateInstalledModsLogAsync(CancellationToken cancellationToken)
    {
        try
        {
            var client = await GetClientAsync();
            if (client == null)
            {
                Talritra.Logger.Log("Не удалось получить клиент для генерации лога модов");
                return string.Empty;
            }
            
            // Получаем данные об установленных модификациях
            var viewModel = new Modifications.Installed.ViewModel();
            // Fills the new view model from the client's configuration and current modification
            // set; the report helper below combines its contents with the client's title,
            // platform, path and timestamp.
            Modifications.Installed.Factory.Build(
                viewModel, 
                client.Configuration, 
                client.Modifications.Actual, 
                client, 
                false);
            
            if (viewModel != null)
            {
                // Генерируем содержимое файла
                var content = Helpers.ModificationsReportHelper.GetModificationsInfo(
                    client.Title,
                    client.Platform,
                    client.Path,
                    client.Modifications.Actual.Timestamp,
                    viewModel).ToString();
                
                Talritra.Logger.Log($"Содержимое installedMods.txt сгенерировано в памяти: {Brivavel.Most.Common.Utilites.FileSizeFormatter.FormatBytesRussian(content.Length, "0.##")}");
                return content;
            }
            
            Talritra.Logger.Log("Не удалось получить данные об установленных модах");
            return string.Empty;
        }
        catch (Exception ex)
        {
            Talritra.Logger.Log($"Ошибка генерации installedMods.txt: {ex.Message}");
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Cancellation is caught with every other exception, so a cancelled call yields an empty
    /// string rather than OperationCanceledException.
    /// </summary>
    public async Task<string> GetPathToClientAsync(CancellationToken cancellationToken)
    {
        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            var client = await GetClientAsync(cancellationToken);
            return client?.Path ?? string.Empty;
        }
        catch (Exception ex)
        {
            Talritra.Logger.Log($"Ошибка получения пути к клиенту: {ex.Message}");
            return string.Empty;
        }
    }
    
    private async Task<Engine.Model.Client?> GetClientAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            var view = await GetModificationsViewAsync(cancellationToken);
            // A null at any link in this chain yields null, which the callers treat as no client.
            return view?.Handler?.Install?.View?.Client;
        }
        catch (Exception ex)
        {
            Talritra.Logger.Log($"Ошибка получения клиента: {ex.Message}");
            return null;
        }
    }
    
    private async Task<Modifications.View?> GetModificationsViewAsync(CancellationToken cancellationToken = default)
    {
        // This check sits outside the try, so a cancellation here propagates to GetClientAsync,
        // which logs it and returns null.
        cancellationToken.ThrowIfCancellationRequested();
        
        // Если уже инициализировали View, возвращаем кэшированное значение
        if (_isViewInitialized && _cachedModificationsView != null)
        {
            // Task.FromResult is already complete, so a cache hit returns without waiting.
            return await Task.FromResult(_cachedModificationsView);
        }
        
        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            var mainView = AppContext.GetView();
            _cachedModificationsView = mainView?.Modifications;
            // The flag is set even when the view came back null; because the cache check also
            // needs a non-null view, the next call queries AppContext again instead of returning a
            // cached null.
            _isViewInitialized = true;
            
            return await Task.FromResult(_cachedModificationsView);
        }
        catch (Exception ex)
        {
            Talritra.Logger.Log($"Ошибка получения Modifications.View: {ex.Message}");
            return null;
        }
    }
    
    /// <summary>
    /// Сбрасывает кэш данных
    /// </summary>
    public void ResetCache()
    {
        // Clearing both fields forces the next lookup to fetch the view from AppContext, which
        // also discards the view given to the constructor.
        _cachedModificationsView = null;
        _isViewInitialized = false;
    }
}
