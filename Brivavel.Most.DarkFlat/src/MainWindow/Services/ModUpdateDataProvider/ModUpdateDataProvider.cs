/*
 * Decides which updates a game client's modification configurations and the application itself
 * need, and installs them. CheckForUpdatesAsync compares version names found in a local cache
 * folder with those listed by the web host. It also checks the installed client's version file
 * against the highest local version to set the Play status, and returns an untyped list that mixes
 * a version-switch signal, per-version transaction entries and an application-update signal.
 * DownloadAndInstallUpdatesAsync sorts that list by type and handles the version switch, then the
 * transactions, then the application update. Several steps set and later restore the shared static
 * Web.Host.Root.PreferredVersion and reload the host configuration, while UI state is read and
 * written through the WPF dispatcher; the _isUpdateSuccess field links the post-install steps and
 * decides whether a success notification appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Brivavel.Most.Background.Configurations;
using Brivavel.Most.Common.Enums.States;
using Brivavel.Most.Common.Services.AutoupdateServise;
using Brivavel.Most.Common.Services.TrayService;
using Brivavel.Most.Configuration.Storage.Raw;
using Brivavel.Most.DarkFlat.Clients.Handler;
using Brivavel.Most.Web;
using Transactions = Brivavel.Most.Configuration.Model.Raw.Transactions;

namespace Brivavel.Most.DarkFlat.MainWindow.Services.ModUpdateDataProvider;

/// <summary>
/// Implements IModUpdateDataProvider. The two nested signal classes at the end are, besides
/// transactions, the element types that CheckForUpdatesAsync puts into its result list.
/// </summary>
public class ModUpdateDataProvider : IModUpdateDataProvider
{
    private readonly ITrayService _trayService;
    private readonly IModUpdateDataProviderLogger _logger;
    /// <summary>
    /// Called once per post-install run, so each confirmation dialog gets a fresh KillClient; a
    /// caller can pass its own factory.
    /// </summary>
    private readonly Func<KillClient> _killClientFactory;

    /// <summary>
    /// Set false at the start of ApplyUpdatesWithCheckStatusAsync and true once its status polling
    /// ends. WaitForModificationsReadyAsync sets it false again on an Error or Cancelled state.
    /// ProcessPostUpdateInstallationAsync reads it to decide whether to show the success
    /// notification.
    /// </summary>
    private bool _isUpdateSuccess;

    public ModUpdateDataProvider(
        ITrayService trayService,
        IModUpdateDataProviderLogger logger,
        Func<KillClient> killClientFactory = null)
    {
        // Tray service and logger are required; a null for either fails construction at once.
        _trayService = trayService ?? throw new ArgumentNullException(nameof(trayService));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // Without a factory, a plain new KillClient is built on each call.
        _killClientFactory = killClientFactory ?? (() => new KillClient());

        _isUpdateSuccess = false;
    }

    /// <summary>
    /// Returns an empty list whenever it stops early: no local version folders, no remote versions,
    /// or an installed client whose version differs from the highest local one. Otherwise items
    /// come in this order: at most one ConfigurationVersionUpdateSignal, then the transactions
    /// found for each local version, then at most one ApplicationUpdateSignal. The list is meant to
    /// be handed unchanged to DownloadAndInstallUpdatesAsync.
    /// </summary>
    public async Task<List<object>> CheckForUpdatesAsync(CancellationToken cancellationToken = default)
    {
        // A token that is already cancelled throws here, before any logging or web call, and is
        // not caught by the handlers below.
        cancellationToken.ThrowIfCancellationRequested();

        var allUpdates = new List<object>();

        try
        {
            _logger.Log("Запуск проверки обновлений.");

            // --- Получаем информацию о состоянии клиента и конфигурации ---
            var activeClient = Context.View.Clients.Active;
            // A missing configurations view counts as None, which sends the flow past the
            // version-file check below.
            var configurationState = Context.View.Configurations?.State ?? Background.Configurations.Model.States.None;

            // Получаем текущий статус Play
            var currentPlayStatus = await GetCurrentPlayStatusAsync();

            // --- 1. Получаем локальные версии (до загрузки конфигураций) ---
            var localModsVersion = FindAllLocalVersions();
            // The version finders return an empty list rather than null on failure. An empty local
            // list ends the check before the remote host is contacted.
            if (localModsVersion == null || localModsVersion.Count == 0)
            {
                _logger.LogError("Не удалось найти локальные версии. Прерывание проверки.");
                return allUpdates;
            }

            // --- 2. Получаем remote версии ---
            var remoteModsVersion = await FindAllRemoteVersionsAsync(cancellationToken);
            // FindAllRemoteVersionsAsync turns web errors into an empty list, so a failed download
            // ends the check here with no items.
            if (remoteModsVersion == null || remoteModsVersion.Count == 0)
            {
                _logger.LogError("Не удалось получить remote версии.");
                return allUpdates;
            }

            _logger.Log($"Доступные remote версии: {string.Join(", ", remoteModsVersion)}");

            // --- 3. Определяем максимальные версии ---
            var maxLocalModsVersion = localModsVersion
                .Where(v => !string.Equals(v, "Shared", StringComparison.OrdinalIgnoreCase))
                .OrderBy(v => v, Comparer<string>.Create((v1, v2) => 
                    Talritra.Version.Compare(v1, v2)))
                .LastOrDefault();

            // Both maxima skip "Shared", sort the rest with the version comparer and take the
            // last, which is the highest. A list holding only "Shared" gives null, and then both
            // the version-file check and the cross-version comparison below are skipped.
            var maxRemoteModsVersion = remoteModsVersion
                .Where(v => !string.Equals(v, "Shared", StringComparison.OrdinalIgnoreCase))
                .OrderBy(v => v, Comparer<string>.Create((v1, v2) => 
                    Talritra.Version.Compare(v1, v2)))
                .LastOrDefault();

            // --- Проверяем статус клиента через файл с версией ---
            if (activeClient != null && configurationState == Background.Configurations.Model.States.Done)
            {
                // Without a highest local version there is nothing to compare the installed client
                // against.
                if (!string.IsNullOrEmpty(maxLocalModsVersion))
                {
                    // Получаем путь к установленному клиенту
                    var executablesPaths = Talritra.Storage.ProgramData.TalritraGroup.GameCenter.apps.mk.Paths;
                    if (executablesPaths != null && executablesPaths.Length > 0)
                    {
                        // Only the first registered executables path is checked, even when several
                        // are listed.
                        var clientPath = executablesPaths[0];
                        _logger.Log($"Проверка версии клиента через файл. Путь: {clientPath}");

                        // Читаем версию из файла version.xml
                        var clientVersionFromFile = Talritra.Factory.Extensions.GetInstalledVersionName(clientPath);
                        // An unreadable version file is logged, the Play status is left as it is,
                        // and the update checks go on.
                        if (!string.IsNullOrEmpty(clientVersionFromFile))
                        {
                            _logger.Log($"Прочитанная из файла версия клиента : {clientVersionFromFile}, Требуемая версия из конфигурации: {maxLocalModsVersion}");

                            // Сравниваем версии
                            int compareResult = Talritra.Version.Compare(clientVersionFromFile, maxLocalModsVersion);

                            // When the comparer ranks the installed version below the required
                            // one, Play becomes Obsolete and the empty list is returned, skipping
                            // every update check. A higher installed version gives NoSuitable and
                            // the same early return. Only an equal version sets Play and continues
                            // to the host reload and update checks.
                            if (compareResult < 0)
                            {
                                // Текущая версия клиента меньше требуемой для модификаций
                                // Меняем статус "Play" на "Настройка модификаций"
                                await SwichPlayStatusWithCheck(currentPlayStatus, ClientPlayStatus.Obsolete, cancellationToken);
                                return allUpdates;

                            }
                            else if (compareResult > 0)
                            {
                                // Текущая версия клиента больше требуемой для модификаций
                                // Меняем статус "Play" на "Версия отличается от необходимой"
                                await SwichPlayStatusWithCheck(currentPlayStatus, ClientPlayStatus.NoSuitable, cancellationToken);
                                return allUpdates;
                            }
                            else
                            {
                                // Версии совпадают - меняем статус на "Готов к игре"
                                await SwichPlayStatusWithCheck(currentPlayStatus, ClientPlayStatus.Play, cancellationToken);
                            }
                        }
                        else
                        {
                            _logger.Log("Не удалось прочитать версию из файла version.xml. Продолжаем проверку обновлений модификаций.");
                        }
                    }
                    else
                    {
                        _logger.Log("Не найдены пути к установленному клиенту игры. Продолжаем проверку обновлений модификаций.");
                    }
                }
                else
                {
                    _logger.Log("Не удалось получить требуемую версию из конфигурации клиента. Продолжаем проверку обновлений модификаций.");
                }
            }
            else
            {
                _logger.Log("Клиент не активен или конфигурации не загружены (Done). Пропускаем проверку статуса клиента через файл. Продолжаем проверку обновлений модификаций.");
            }

            // --- Принудительное обновление конфигурации хоста ---
            await ForceRefreshHostConfigurationAsync(cancellationToken);

            // The host reload just above rethrows its errors. A failed reload therefore reaches
            // the general handler at the end, and the whole check fails with a wrapped exception.
            _logger.Log($"Найдены локальные версии: {string.Join(", ", localModsVersion)}");

            // --- 4. Проверяем межверсионное обновление ---
            if (!string.IsNullOrEmpty(maxRemoteModsVersion) &&
                !string.IsNullOrEmpty(maxLocalModsVersion) &&
                Talritra.Version.Compare(maxLocalModsVersion, maxRemoteModsVersion) < 0)
            {
                // One signal is added, carrying the highest remote version, only when both maxima
                // exist and the local one ranks lower. A local version equal to or above the
                // remote one adds nothing.
                _logger.Log($"Найдено межверсионное обновление: с {maxLocalModsVersion} до {maxRemoteModsVersion}");
                allUpdates.Add(new ConfigurationVersionUpdateSignal(maxRemoteModsVersion));
            }
            else
            {
                _logger.Log("Межверсионное обновление не требуется.");
            }

            // --- 5. Проверяем внутриверсионное обновление для всех версий ---
            _logger.Log("Проверка внутриверсионных обновлений для всех версий.");
            // Each non-Shared local version gets its own query, including special keys without a
            // dot, and every call swaps Web.Host.Root.PreferredVersion and then restores it.
            // AddRange flattens each version's transactions into the result, so
            // DownloadAndInstallUpdatesAsync later finds them by element type.
            foreach (var version in localModsVersion)
            {
                if (!string.Equals(version, "Shared", StringComparison.OrdinalIgnoreCase))
                {
                    var intraVersionUpdates = await CheckIntraVersionUpdatesAsync(version, cancellationToken);
                    if (intraVersionUpdates != null && intraVersionUpdates.Count > 0)
                    {
                        allUpdates.AddRange(intraVersionUpdates);
                        _logger.Log($"Для версии {version} найдено {intraVersionUpdates.Count} обновлений");
                    }
                }
            }

            // --- 6. Проверяем обновления приложения ---
            var applicationUpdate = await CheckApplicationUpdatesAsync(cancellationToken);
            // Null when no upgrade is required or the application check failed, so nothing is
            // added.
            if (applicationUpdate != null)
            {
                allUpdates.Add(applicationUpdate);
            }

            _logger.Log($"Проверка обновлений завершена. Найдено элементов: {allUpdates.Count}");
            return allUpdates;
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            // Cancellation through this method's own token is logged and rethrown unchanged.
            _logger.Log("Проверка обновлений отменена внешним токеном.");
            throw;
        }
        catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
        {
            // An OperationCanceledException raised while this method's token is not cancelled is
            // absorbed, and the items gathered so far are returned instead of an error.
            _logger.Log("Проверка обновлений прервана из-за устаревшего или несоответствующего клиента.");
            return allUpdates;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при проверке обновлений: {ex.Message}");
            // Any other failure is rethrown as a plain Exception with the original as
            // InnerException, so callers see one wrapper type.
            throw new Exception("Ошибка при проверке обновлений", ex);
        }
    }

    /// <summary>
    /// Turns the event-based ObservableLoader into an awaitable result. The Completed handler maps
    /// Error to a faulted task and Cancelled to a cancelled task, and otherwise hands over
    /// loader.Data. ReloadLocalConfigurationsAsync calls it after replacing the configuration
    /// serializer.
    /// </summary>
    public async Task<Brivavel.Most.Configuration.Model.Configurations> LoadLocalConfigurationsAsync(CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var loader = new ObservableLoader();
        var model = new Background.Configurations.Model();
        var completionSource = new TaskCompletionSource<Brivavel.Most.Configuration.Model.Configurations>();

        // The token or the loader completion settles the task, whichever comes first; the Try
        // methods turn every later attempt into a no-op.
        cancellationToken.Register(() => completionSource.TrySetCanceled(cancellationToken));

        // The handler is attached before Run, so a completion raised while Run is still executing
        // is still seen.
        loader.Completed += (s, e) =>
        {
            if (e.Error != null)
            {
                completionSource.TrySetException(e.Error);
            }
            else if (e.Cancelled)
            {
                completionSource.TrySetCanceled();
            }
            else
            {
                completionSource.TrySetResult(loader.Data);
            }
        };

        loader.Run(model);

        try
        {
            // ConfigureAwait(false) lets the rest of the method continue on a pool thread instead
            // of the caller's context.
            var result = await completionSource.Task.ConfigureAwait(false);
            _logger.Log("Загрузка локальных конфигураций завершена.");
            return result;
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            _logger.Log("Загрузка конфигураций отменена.");
            // Only cancellation through this token is logged here. Loader errors, and
            // cancellations reported by the loader itself, pass through unlogged.
            throw;
        }
    }

    /// <summary>
    /// Writes nothing when the target equals the current status; otherwise it sets the Play status
    /// and then the application state to Upgrade. The current status is the one read once at the
    /// start of CheckForUpdatesAsync, not read again here.
    /// </summary>
    private async Task SwichPlayStatusWithCheck(ClientPlayStatus currentPlayStatus, ClientPlayStatus newPlayStatus, CancellationToken cancellationToken)
    {
        if (currentPlayStatus != newPlayStatus)
        {
            await SetPlayStatus(newPlayStatus, cancellationToken);
            await SetApplicationStatus(Background.Application.Model.States.Upgrade, cancellationToken);
            _logger.Log($"\"Play\" статус изменен на {newPlayStatus}.");
        }
        else
        {
            _logger.Log("Смена \"Play\" статуса не требуется.");
        }
    }

    private async Task<ClientPlayStatus> GetCurrentPlayStatusAsync()
    {
        try
        {
            // The Play view is read on the WPF dispatcher thread. Any failure, including the
            // absence of Application.Current, returns Unknown, which then counts as different from
            // every real status.
            return await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var playView = AppContext.GetView()?.Modifications?.Status?.Play;
                return playView?.ViewModel?.Status ?? ClientPlayStatus.Unknown;
            }).Task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при получении текущего статуса Play: {ex.Message}");
            return ClientPlayStatus.Unknown;
        }
    }

    /// <summary>
    /// Runs on the UI thread and re-reads the client version from disk, copies it into the client
    /// model and its executables, then builds a fresh view model from that model and sets the
    /// requested status on it. When no version can be read, the status is not changed at all and
    /// only an error is logged. Failures are logged and not rethrown, so the caller goes on to set
    /// the application state.
    /// </summary>
    private async Task SetPlayStatus(ClientPlayStatus status, CancellationToken cancellationToken)
    {
        try
        {
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // This chain has no null checks, so a missing view or Modifications part throws
                // and ends in the catch below.
                var playView = AppContext.GetView().Modifications.Status.Play;
                if (playView != null && playView.Model != null)
                {
                    // Читаем актуальную версию клиента из файла
                    var clientPath = playView.Model.Path;
                    // The version is read from the model's own path, not from the first
                    // executables path used in CheckForUpdatesAsync.
                    var actualVersion = ReadActualClientVersion(clientPath);
                    
                    if (!string.IsNullOrEmpty(actualVersion))
                    {
                        // Обновляем версию в модели клиента
                        playView.Model.Version = actualVersion;
                        if (playView.Model.Executables != null)
                        {
                            playView.Model.Executables.Version = actualVersion;
                        }
                        
                        // Создаем новую View-модель с обновленной версией и статусом
                        var updatedViewModel = Brivavel.Most.DarkFlat.Client.Play.Factory.ViewModel(playView.Model);
                        // The requested status is applied to the freshly built view model, which
                        // then replaces the old one in a single assignment.
                        updatedViewModel.Status = status;
                        
                        // Устанавливаем обновленную View-модель в Play
                        playView.ViewModel = updatedViewModel;
                        
                        _logger.Log($"Версия клиента обновлена: {actualVersion}. Статус установлен в: {status}");
                    }
                    else
                    {
                        _logger.LogError("Не удалось прочитать актуальную версию клиента из файла.");
                    }
                }
                else
                {
                    _logger.LogError("Не удалось получить Play View или модель клиента для обновления.");
                }
            }).Task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при обновлении версии клиента: {ex.Message}");
        }
    }

    /// <summary>
    /// Tries two sources in turn: the executables matching the login version and build, then the
    /// installed version name for the path. Returns null when both come back empty or anything
    /// throws. It is called inside SetPlayStatus's dispatcher callback, so it runs on the UI
    /// thread.
    /// </summary>
    private string ReadActualClientVersion(string clientPath)
    {
        try
        {
            int build = Talritra.GameCenter.Login.Build;
            Version version = Talritra.GameCenter.Login.Version;
            
            // Читаем актуальную версию из файла version.xml
            var executables = Talritra.Storage.Brivavel.Executables.ExpectedOrMaximumVersion(clientPath, version, build);
            if (executables != null && !string.IsNullOrEmpty(executables.Version))
            {
                _logger.Log($"Прочитана актуальная версия клиента: {executables.Version}");
                return executables.Version;
            }
            
            // Если не удалось прочитать через ExpectedOrMaximumVersion, пробуем другой способ
            string installedVersion = Talritra.Factory.Extensions.GetInstalledVersionName(clientPath);
            if (!string.IsNullOrEmpty(installedVersion))
            {
                _logger.Log($"Прочитана версия из version.xml: {installedVersion}");
                return installedVersion;
            }
            
            return null;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при чтении версии клиента: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// The order of steps: the configuration cache is emptied, the new preferred version is set,
    /// and only then is the host configuration reloaded so that it follows that version. Any
    /// failure, including the rethrow from the host reload, returns false, which makes
    /// DownloadAndInstallUpdatesAsync skip the configuration reload. The preferred version stays
    /// set even then.
    /// </summary>
    private async Task<bool> ProcessVersionUpdatesAsync(ConfigurationVersionUpdateSignal versionUpdate, CancellationToken cancellationToken)
    {
        try
        {
            _logger.Log($"Обработка межверсионного обновления до версии {versionUpdate.NewVersion}.");
            
            // Очищаем кэш конфигураций перед переключением версии
            // Это нужно, чтобы при перезагрузке конфигураций они не были взяты из кэша старой версии
            Configuration.Storage.Raw.Storage.Cache.Clear();
            _logger.Log("Кэш конфигураций очищен.");

            // Устанавливаем новую предпочтительную версию
            Web.Host.Root.PreferredVersion = versionUpdate.NewVersion;
            _logger.Log($"Предпочтительная версия установлена: {versionUpdate.NewVersion}");

            // Принудительно обновляем конфигурацию хоста
            await ForceRefreshHostConfigurationAsync(cancellationToken);

            _logger.Log($"Межверсионное обновление успешно обработано.");
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при обработке межверсионного обновления: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Loads the root host configuration on a pool thread with a new WebClient and applies it. The
    /// token is checked only before the download starts. Errors are logged and rethrown so that
    /// each caller decides how to fail.
    /// </summary>
    private async Task ForceRefreshHostConfigurationAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.Log("Принудительное обновление конфигурации хоста.");

            await Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                using (var webClient = new WebClient())
                {
                    // Принудительная перезагрузка конфигурации хоста
                    var freshHostConfig = Host.Root.Load(webClient);
                    Host.Apply(freshHostConfig);
                    _logger.Log($"Конфигурация хоста обновлена. Cache.Url: {Host.Cache.Url}");
                }
            }, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при принудительном обновлении конфигурации хоста: {ex.Message}");
            throw;
        }
    }

    /// <summary>
    /// Replaces the configuration serializer first, then loads from scratch. Errors are logged and
    /// rethrown, so DownloadAndInstallUpdatesAsync fails instead of going on with the old
    /// configurations.
    /// </summary>
    private async Task<Brivavel.Most.Configuration.Model.Configurations> ReloadLocalConfigurationsAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.Log("Принудительная перезагрузка локальных конфигураций.");
            ClearConfigurationCache();
            return await LoadLocalConfigurationsAsync(cancellationToken);
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при перезагрузке локальных конфигураций: {ex.Message}");
            throw;
        }
    }

    /// <summary>
    /// Looks up the public static field "Serializer" on the raw storage Configurations type by
    /// reflection and assigns it a new XmlSerializer for the raw model type with root element
    /// "Configurations". A missing field is only logged, and reflection errors are logged and
    /// swallowed, so the reload goes on either way.
    /// </summary>
    private void ClearConfigurationCache()
    {
        try
        {
            // Заменяем статический XmlSerializer через рефлексию
            var type = typeof(Brivavel.Most.Configuration.Storage.Raw.Configurations);
            var serializerField = type.GetField("Serializer", BindingFlags.Public | BindingFlags.Static);
            if (serializerField != null)
            {
                serializerField.SetValue(null, new XmlSerializer(typeof(Brivavel.Most.Configuration.Model.Raw.Configurations), new XmlRootAttribute("Configurations")));
                _logger.Log("Статический сериализатор конфигураций очищен через рефлексию.");
            }
            else
            {
                _logger.Log("Поле 'Serializer' не найдено в Configuration.Storage.Raw.Configurations.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при очистке кэша конфигураций через рефлексию: {ex.Message}");
        }
    }

    /// <summary>
    /// The steps run in order: generate the transaction archive, stop with false when it is empty,
    /// and stop with a tray warning when the game client is running. Otherwise it runs
    /// ObservableUpdater and awaits its completion event. On success the post-install checks run
    /// through the dispatcher before this method returns. Every failure ends in false.
    /// </summary>
    private async Task<bool> ProcessIntraVersionUpdatesAsync(Brivavel.Most.Configuration.Model.Configurations localConfig, List<Transactions> intraVersionUpdates, CancellationToken cancellationToken)
    {
        try
        {
            _logger.Log($"Обработка {intraVersionUpdates.Count} внутриверсионных обновлений.");

            // Генерируем транзакции обновлений
            var archive = Brivavel.Most.Engine.Factory.Model.Update.Transactions.Generate(localConfig, intraVersionUpdates, cancellationToken);
            // An empty archive ends the step with false, before the client check or any install.
            if (archive.Count == 0)
            {
                _logger.Log("Внутриверсионные обновления не требуются.");
                return false;
            }

            _logger.Log($"Найдено {archive.Count} транзакций для внутриверсионных обновлений.");

            // Проверяем, запущен ли клиент
            if (await IsClientRunningAsync(cancellationToken).ConfigureAwait(false))
            {
                // No install is attempted while the client runs; the user only gets the warning
                // and the result is false.
                ShowTrayNotification("Внимание", "Для установки обновлений необходимо закрыть клиент игры.", System.Windows.Forms.ToolTipIcon.Warning, false);
                return false;
            }

            // Создаем Model для загрузки
            var model = new Background.Model();
            // Запускаем процесс обновления
            var updateLoader = new Background.Configurations.ObservableUpdater();
            // Same event-to-task bridge as in LoadLocalConfigurationsAsync, with true as the only
            // success value.
            var completionSource = new TaskCompletionSource<bool>();

            cancellationToken.Register(() => completionSource.TrySetCanceled(cancellationToken));

            updateLoader.Completed += (s, e) =>
            {
                if (e.Error != null)
                {
                    completionSource.TrySetException(e.Error);
                }
                else if (e.Cancelled)
                {
                    completionSource.TrySetCanceled();
                }
                else
                {
                    completionSource.TrySetResult(true);
                }
            };

            updateLoader.Run(localConfig, new Background.Configurations.Model(), model);

            // An updater error or cancellation arrives here as an exception and ends in the catch
            // below with false.
            var installSuccess = await completionSource.Task.ConfigureAwait(false);

            if (installSuccess)
            {
                _logger.Log("Внутриверсионные обновления успешно установлены.");
                // Invoke runs the async lambda on the UI thread and returns its Task, which is
                // awaited, so this method waits for the whole status check. The
                // ConfigureAwait(false) inside may move the later parts of that check off the UI
                // thread.
                await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
                {
                    await ApplyUpdatesWithCheckStatusAsync(cancellationToken).ConfigureAwait(false);
                });
            }
            else
            {
                _logger.Log("Установка внутриверсионных обновлений завершилась неудачно.");
            }

            return installSuccess;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при обработке внутриверсионных обновлений: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Only switches the application state to Upgrade on the UI thread; the signal's URL and size
    /// are not read here. It returns true even when the view was missing, since that case is only
    /// logged.
    /// </summary>
    private async Task<bool> ProcessApplicationUpdatesAsync(ApplicationUpdateSignal appUpdate, CancellationToken cancellationToken)
    {
        try
        {
            _logger.Log($"Обработка обновления приложения до версии {appUpdate.NewVersion}.");

            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var view = AppContext.GetView();
                if (view != null)
                {
                    view.Application.State = Background.Application.Model.States.Upgrade;
                    _logger.Log("Состояние приложения установлено в Upgrade для запуска обновления.");
                }
                else
                {
                    _logger.LogError("Не удалось получить View приложения для запуска обновления.");
                }
            }).Task.ConfigureAwait(false);

            _logger.Log("Обновление приложения запущено.");
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при запуске обновления приложения: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Each subfolder of the storage ".Cache" directory is one version key. Names with a dot, other
    /// than "Shared", are normalized; an empty normalization keeps the raw name, and a
    /// normalization that throws drops that folder. Names without a dot, "Shared" included, are
    /// kept as they are. For example, folders "Shared", "beta" and "2.0" give "Shared" first, then
    /// the normalized "2.0" and "beta" in the version comparer's order. A missing directory or any
    /// failure gives an empty list.
    /// </summary>
    private List<string> FindAllLocalVersions()
    {
        try
        {
            var path = Talritra.Factory.Path.Combine(Configuration.Storage.Raw.Storage.Path, ".Cache");
            _logger.Log($"Путь для поиска локальных версий: {path}");
            
            if (string.IsNullOrEmpty(path) || !System.IO.Directory.Exists(path))
            {
                _logger.LogError($"Путь к кэшу '{path}' не найден.");
                return new List<string>();
            }

            var allVersions = new List<string>();
            var directories = System.IO.Directory.GetDirectories(path);
            foreach (var directory in directories)
            {
                var dirName = System.IO.Path.GetFileName(directory);

                if (IsValidVersion(dirName))
                {
                    try
                    {
                        var normalized = Talritra.Version.Normalize(dirName);
                        if (!string.IsNullOrEmpty(normalized))
                        {
                            allVersions.Add(normalized);
                        }
                        else
                        {
                            // Если нормализация возвращает null, добавляем оригинальное имя
                            allVersions.Add(dirName);
                            _logger.Log($"Добавлен специальный ключ версии: '{dirName}'");
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError($"Ошибка нормализации версии '{dirName}': {ex.Message}");
                        // Пропускаем некорректные версии
                    }
                }
                else
                {
                    // Для специальных ключей версий (не содержащих точку), добавляем как есть
                    if (!string.IsNullOrEmpty(dirName))
                    {
                        allVersions.Add(dirName); // Добавляем оригинальное имя как специальный ключ
                        _logger.Log($"Добавлен специальный ключ версии: '{dirName}'");
                    }
                }
            }

            // Сортируем, поместив "Shared" в начало списка
            return allVersions
                .Where(v => string.Equals(v, "Shared", StringComparison.OrdinalIgnoreCase))
                .Concat(allVersions
                    .Where(v => !string.Equals(v, "Shared", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(v => v, Comparer<string>.Create((v1, v2) => 
                        Talritra.Version.Compare(v1, v2))))
                .ToList();
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при поиске локальных версий: {ex}");
            return new List<string>();
        }
    }

    /// <summary>
    /// Downloads the configuration list on a pool thread and builds the same shape as the local
    /// list: "Shared" entries first, the rest sorted by the version comparer. Dotted names are
    /// normalized without a local catch, so one that throws empties the whole result. Entries with
    /// a null or empty version are dropped. Any error yields an empty list, which ends
    /// CheckForUpdatesAsync early.
    /// </summary>
    private async Task<List<string>> FindAllRemoteVersionsAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.Log("Поиск всех удаленных версий.");

            // Load raw configurations without Host cache invalidation
            var configs = await Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                using (var webClient = new WebClient())
                {
                    return Web.Configurations.Load(webClient);
                }
            }, cancellationToken).ConfigureAwait(false);

            if (configs == null || configs.Count == 0)
            {
                _logger.Log("Remote конфигурации не найдены или пусты.");
                // An empty or missing list is logged as a normal outcome, yet the empty result
                // still stops the update check.
                return new List<string>();
            }

            // Collect version names, normalizing valid versions
            var remoteVersions = new List<string>();
            foreach (var config in configs)
            {
                if (IsValidVersion(config.Version))
                {
                    remoteVersions.Add(Talritra.Version.Normalize(config.Version));
                }
                else if (!string.IsNullOrEmpty(config.Version))
                {
                    // Add special key versions as-is
                    remoteVersions.Add(config.Version);
                    _logger.Log($"Добавлена удаленная специальная версия/ключ: '{config.Version}'");
                }
            }

            // Put "Shared" first, then versions in ascending order
            return remoteVersions
                .Where(v => string.Equals(v, "Shared", StringComparison.OrdinalIgnoreCase))
                .Concat(remoteVersions
                    .Where(v => !string.Equals(v, "Shared", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(v => v, Comparer<string>.Create((v1, v2) =>
                        Talritra.Version.Compare(v1, v2))))
                .ToList();
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при поиске remote версий: {ex.Message}");
            return new List<string>();
        }
    }

    /// <summary>
    /// Checks one version by pointing Web.Host.Root.PreferredVersion at it for the duration of the
    /// download, then restores the saved value on both the normal and the error path. Returns the
    /// transactions the host has for that version, or null when nothing is newer or anything fails.
    /// </summary>
    private async Task<List<Transactions>> CheckIntraVersionUpdatesAsync(string version, CancellationToken cancellationToken)
    {
        string originalPreferredVersion = null;
        try
        {
            _logger.Log($"Проверка внутриверсионных обновлений для версии {version}.");
            
            // Сохраняем текущую предпочтительную версию и переключаемся на целевую версию
            originalPreferredVersion = Web.Host.Root.PreferredVersion;
            Web.Host.Root.PreferredVersion = version;
            _logger.Log($"Web.Host.Root.PreferredVersion временно установлен в {version}");

            var intraVersionUpdates = await Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                using (var webClient = new WebClient())
                {
                    // Load configurations for the specific version. The cache address does not
                    // follow PreferredVersion and its list names every version, so only this
                    // version is kept, and only while the host lists more transactions for it than
                    // the local cache holds.
                    var configs = Web.Configurations.Load(webClient);
                    var localConfigs = Configuration.Storage.Raw.Configurations.Deserialize();
                    // For example, an entry matching the version with 15 transactions is kept
                    // against a local count of 12, since 15 > 12. A local count of 15 removes it
                    // and leaves null as the result. When the local lookup gives null, the lifted
                    // <= comparison against null is false, so the entry is kept.
                    configs?.RemoveAll(config => Talritra.Version.Compare(config.Version, version) != 0 || config.Transactions <= localConfigs?[config.Version]?.Transactions);

                    if (configs == null || configs.Count == 0)
                    {
                        // Returning null from the lambda makes the whole method return null once
                        // the preferred version is restored.
                        _logger.Log($"Конфигурации для версии {version} не найдены или пусты.");
                        return null;
                    }

                    // Load transactions for this version
                    return Web.Transactions.Load(webClient, configs);
                }
            }, cancellationToken).ConfigureAwait(false);

            // Восстанавливаем исходную предпочтительную версию
            if (originalPreferredVersion != null)
            {
                Web.Host.Root.PreferredVersion = originalPreferredVersion;
                _logger.Log($"Web.Host.Root.PreferredVersion восстановлен в {originalPreferredVersion}");
            }
            else
            {
                // Если исходной версии не было, очищаем принудительную версию
                Web.Host.Root.PreferredVersion = null;
                _logger.Log("Web.Host.Root.PreferredVersion восстановлен в null");
            }

            if (intraVersionUpdates != null && intraVersionUpdates.Count > 0)
            {
                _logger.Log($"Для версии {version} найдено {intraVersionUpdates.Count} транзакций");
            }
            else
            {
                _logger.Log($"Для версии {version} обновлений не найдено");
            }

            return intraVersionUpdates;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при проверке обновлений для версии {version}: {ex.Message}");
            
            // Восстанавливаем исходную предпочтительную версию в случае ошибки
            if (originalPreferredVersion != null)
            {
                Web.Host.Root.PreferredVersion = originalPreferredVersion;
                _logger.Log($"Web.Host.Root.PreferredVersion восстановлен в {originalPreferredVersion} (в блоке catch)");
            }
            else
            {
                Web.Host.Root.PreferredVersion = null;
                _logger.Log("Web.Host.Root.PreferredVersion восстановлен в null (в блоке catch)");
            }
            
            // This catch takes every Exception, so a cancellation during the download also lands
            // here and returns null. CheckForUpdatesAsync then moves on to the next version
            // instead of stopping.
            return null;
        }
    }

    /// <summary>
    /// Reloads and applies the host configuration on a pool thread, then asks the service locator
    /// for the current application. It reports an upgrade only when Upgrade.IsRequired is true.
    /// Errors, cancellation included, give null.
    /// </summary>
    private async Task<ApplicationUpdateSignal> CheckApplicationUpdatesAsync(CancellationToken cancellationToken)
    {
        string originalPreferredVersion = null;
        try
        {
            _logger.Log("Проверка обновлений приложения.");

            originalPreferredVersion = Web.Host.Root.PreferredVersion;

            await Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var webClient = new WebClient())
                {
                    var hostConfig = Web.Host.Root.Load(webClient);
                    Web.Host.Apply(hostConfig);
                }
            }, cancellationToken).ConfigureAwait(false);

            var currentApp = Talritra.ServiceLocator.GetService<Talritra.Application.CurrentApplication>();
            if (currentApp != null && currentApp.Upgrade?.IsRequired == true)
            {
                _logger.Log($"Найдено обновление приложения: {currentApp.Upgrade.Version}");
                // The signal constructor rejects a null version; that ArgumentNullException ends
                // in the catch below, which returns null.
                return new ApplicationUpdateSignal(
                    currentApp.Upgrade.Version,
                    currentApp.Upgrade.Url,
                    currentApp.Upgrade.Size
                );
            }

            // The saved preferred version is written back here and in the catch.
            _logger.Log("Обновление приложения не требуется.");
            
            // Восстанавливаем исходную предпочтительную версию
            if (originalPreferredVersion != null)
            {
                Web.Host.Root.PreferredVersion = originalPreferredVersion;
                _logger.Log($"Web.Host.Root.PreferredVersion восстановлен в {originalPreferredVersion} после проверки приложения");
            }
            else
            {
                Web.Host.Root.PreferredVersion = null;
                _logger.Log("Web.Host.Root.PreferredVersion восстановлен в null после проверки приложения");
            }
            
            return null;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при проверке обновлений приложения: {ex.Message}");
            
            // Восстанавливаем исходную предпочтительную версию в случае ошибки
            if (originalPreferredVersion != null)
            {
                Web.Host.Root.PreferredVersion = originalPreferredVersion;
                _logger.Log($"Web.Host.Root.PreferredVersion восстановлен в {originalPreferredVersion} (в блоке catch проверки приложения)");
            }
            else
            {
                Web.Host.Root.PreferredVersion = null;
                _logger.Log("Web.Host.Root.PreferredVersion восстановлен в null (в блоке catch проверки приложения)");
            }
            
            return null;
        }
    }

    /// <summary>
    /// For example, "1.2" is valid, while "Shared", "shared", "beta" and "" are not. Only the dot
    /// and the "Shared" exclusion are tested, so "a.b" also counts as valid.
    /// </summary>
    private bool IsValidVersion(string version)
    {
        return !string.IsNullOrEmpty(version) &&
               !string.Equals(version, "Shared", StringComparison.OrdinalIgnoreCase) &&
               version.Contains(".");
    }

    /// <summary>
    /// Filters the untyped list by element type. It handles at most one version signal, then all
    /// transaction entries together, then at most one application signal, in that order. Returns
    /// true when any step reports success. A null localConfigurations throws; a null or empty
    /// update list returns false without doing any work.
    /// </summary>
    public async Task<Boolean> DownloadAndInstallUpdatesAsync(object localConfigurations, List<object> remoteUpdates,
        CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        if (localConfigurations == null)
        {
            throw new ArgumentNullException(nameof(localConfigurations));
        }

        if (remoteUpdates == null || remoteUpdates.Count == 0)
        {
            _logger.Log("Обновления не требуются.");
            return false;
        }

        var anyActionTaken = false;

        var appUpdates = remoteUpdates.OfType<ApplicationUpdateSignal>().ToList();
        var versionUpdates = remoteUpdates.OfType<ConfigurationVersionUpdateSignal>().ToList();
        var intraVersionUpdates = remoteUpdates.OfType<Transactions>().ToList();

        _logger.Log($"Обработка: {appUpdates.Count} app, " +
                    $"{versionUpdates.Count} version, " +
                    $"{intraVersionUpdates.Count} intra updates");

        if (versionUpdates.Any())
        {
            // Only the first version signal is used; CheckForUpdatesAsync adds at most one.
            anyActionTaken |= await ProcessVersionUpdatesAsync(versionUpdates.First(), cancellationToken);
            
            // Если обработано межверсионное обновление, принудительно перезагружаем конфигурации
            // так как версия в Host.Root изменилась
            if (anyActionTaken)
            {
                // At this point only the version step can have set the flag, so a failed switch
                // skips the reload.
                _logger.Log("Принудительная перезагрузка конфигураций после межверсионного обновления...");
                // The reloaded set replaces the caller's object, so the transaction step below
                // works against configurations read after the version switch.
                localConfigurations = await ReloadLocalConfigurationsAsync(cancellationToken);
                await ForceRefreshHostConfigurationAsync(cancellationToken);
            }
        }

        if (intraVersionUpdates.Any())
        {
            // The "as" cast yields null when the object is not a configurations model, and that
            // null is what ProcessIntraVersionUpdatesAsync receives.
            anyActionTaken |= await ProcessIntraVersionUpdatesAsync(
                localConfigurations as Brivavel.Most.Configuration.Model.Configurations, intraVersionUpdates, cancellationToken);
        }

        if (appUpdates.Any())
        {
            // Only the first application signal is used; CheckForUpdatesAsync adds at most one.
            anyActionTaken |= await ProcessApplicationUpdatesAsync(appUpdates.First(), cancellationToken);
        }

        _logger.Log($"Процесс обновления завершен. {(anyActionTaken ? "Обновлено." : "Не обновлено.")}");
        return anyActionTaken;
    }

    /// <summary>
    /// Returns false when the install view has no client. Otherwise it asks, on a pool thread,
    /// whether a process for the client's executables is running.
    /// </summary>
    public async Task<bool> IsClientRunningAsync(CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var client = await GetCurrentClientAsync(cancellationToken).ConfigureAwait(false);
        if (client == null) return false;

        return await Task.Run(() =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            return Talritra.Process.IsRunning(client.Executables, out _);
        }, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Runs the post-install step once with the success flag cleared, so that run shows no success
    /// notice, and then polls the modifications state. It first waits 500 ms, then makes up to
    /// three checks 500 ms apart with no wait after the third, so about 1.5 s of delay when
    /// Modified never appears. Seeing Modified sets the flag and repeats the post-install step,
    /// which can then show the notice. Errors other than cancellation are logged and swallowed,
    /// including those rethrown by the post-install step.
    /// </summary>
    public async Task ApplyUpdatesWithCheckStatusAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // Сбрасываем флаг успешности обновления
            _isUpdateSuccess = false;

            // Первый обязательный вызов
            await ProcessPostUpdateInstallationAsync(cancellationToken);

            // Задержка перед проверкой
            int checkDelayMs = 500;
            await Task.Delay(checkDelayMs, cancellationToken);

            // Проверяем статус модификаций максимум 3 раза
            int maxChecks = 3;
            bool statusChangedDetected = false;

            for (int checkCount = 1; checkCount <= maxChecks; checkCount++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                _logger.Log($"Проверка статуса модификаций ({checkCount}/{maxChecks})...");

                // Проверяем статус
                var modificationsState = await GetModificationsStateAsync();
                _logger.Log($"Текущий статус модификаций: {modificationsState}");

                // Если статус Changed, делаем повторный вызов и выходим
                if (modificationsState == Background.Modifications.Model.States.Modified)
                {
                    _logger.Log("Обнаружен статус Changed. Повторный запуск ProcessPostUpdateInstallationAsync...");
                    statusChangedDetected = true;
                   // The flag is set before the second run so that run can show the success
                   // notification.
                   _isUpdateSuccess = true;
                    await ProcessPostUpdateInstallationAsync(cancellationToken);
                    break; // Выходим из цикла проверки
                }

                // Если это не последняя проверка, продолжаем ожидание
                _logger.Log($"Статус не Changed ({modificationsState}). Ожидание {checkDelayMs}мс...");
                if (checkCount < maxChecks)
                {
                    await Task.Delay(checkDelayMs, cancellationToken);
                }
            }

            if (!statusChangedDetected)
            {
                _logger.Log("Статус Changed не обнаружен после 3 проверок.");
                _isUpdateSuccess = true;
            }

            _logger.Log("Проверка статуса модификаций завершена.");
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            _logger.Log("Проверка статуса модификаций отменена.");
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при проверке статуса модификаций: {ex.Message}");
        }
    }

    /// <summary>
    /// Needs a client from the install view and returns quietly without one. On the UI thread it
    /// asks the user, through KillClient, about a running client, then sets the install state to
    /// Backup and waits for the modifications to finish. After that it sets the application state
    /// to Upgrade and shows the success notice only when _isUpdateSuccess is true. Errors are
    /// logged and rethrown.
    /// </summary>
    public async Task ProcessPostUpdateInstallationAsync(
        CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        try
        {
            var client = await GetCurrentClientAsync(cancellationToken).ConfigureAwait(false);
            if (client == null)
            {
                _logger.Log("Не удалось получить клиент для пост-обработки обновлений.");
                return;
            }

            // Same pattern as in ProcessIntraVersionUpdatesAsync: the async lambda starts on the
            // UI thread and its Task is awaited.
            await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                // The kill callback hands the chosen process to the process helper's Kill.
                var prompt = await _killClientFactory()
                    .CheckClientAndShowDialogIfNeededAsync(client, MessageBoxButton.YesNo, process => Talritra.Process.Kill(process));
                // Yes closes the running client; anything else, closing the dialog included,
                // cancels the installation.
                if (prompt != MessageBoxResult.Yes)
                {
                    _logger.Log("Установка отменена пользователем.");
                    return;
                }

                _logger.Log("Приступаем к установке.");
                var context = AppContext.GetView();
                if (context?.Modifications?.Handler?.Install?.View != null)
                {
                    // Setting the state to Backup starts the installation of
                    // modifications, which WaitForModificationsReadyAsync then watches.
                    context.Modifications.Handler.Install.View.State =
                        Background.Modifications.Model.States.Backup;
                }
                else
                {
                    _logger.Log("Не удалось получить Modifications.Handler.Install.View");
                    return;
                }

                // This wait handles Error, Cancelled and timeout outcomes itself, so unless
                // cancelled, the steps below run afterwards; only _isUpdateSuccess tells those
                // outcomes apart.
                await WaitForModificationsReadyAsync(cancellationToken);

                try
                {
                    // A failed state change is logged here and does not stop the method.
                    await SetApplicationStatus(Background.Application.Model.States.Upgrade, cancellationToken);

                    if (_isUpdateSuccess)
                    {
                        ShowTrayNotification("Внимание", "Обновления успешно установлены!",
                            System.Windows.Forms.ToolTipIcon.Info, false);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError($"Ошибка при установке состояния Upgrade: {ex.Message}");
                }
            });
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            _logger.Log("Пост-обработка отменена.");
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка в процессе пост-обработки: {ex.Message}");
            throw;
        }
    }

    /// <summary>
    /// Assigns the state through Task.Run, off the caller's thread. A missing view or application
    /// does nothing. Cancellation is rethrown; other errors are only logged.
    /// </summary>
    private async Task SetApplicationStatus(Background.Application.Model.States State, CancellationToken cancellationToken)
    {
        try
        {
            await Task.Run(() =>
            {
                var app = AppContext.GetView()?.Application;

                if (app != null)
                {
                    app.State = State;
                    _logger.Log("Состояние приложения установлено в Upgrade.");
                }
            }, cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            _logger.Log("Отмена установки состояние приложения");
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка установки состояние приложения: {ex.Message}");
        }
    }
    /// <summary>
    /// Polls every 100 ms until the install view reports Normal; with the default 120 s that is at
    /// most about 1,200 checks. Error or Cancelled clears the success flag and throws, but the
    /// general handler below catches that, so callers never see it. A timeout is also only logged.
    /// Cancellation of the token is rethrown.
    /// </summary>
    private async Task WaitForModificationsReadyAsync(CancellationToken cancellationToken, int timeoutSeconds = 120)
    {
        try
        {
            _logger.Log("Ожидание завершения установки модификаций.");

            var timeout = TimeSpan.FromSeconds(timeoutSeconds);
            var startTime = DateTime.Now;

            // Elapsed time is measured with the local wall clock, DateTime.Now.
            while (DateTime.Now - startTime < timeout)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var currentState = await GetModificationsStateAsync();
                // Normal is the only state that ends the wait successfully.
                if (currentState == Background.Modifications.Model.States.Normal)
                {
                    _logger.Log("Установка модификаций завершена (статус Ready).");
                    return;
                }
                
                if (currentState == Background.Modifications.Model.States.Error || currentState == Background.Modifications.Model.States.Cancelled)
                {
                    _logger.LogError($"Установка модификаций завершилась с ошибкой: {currentState}");
                    // An Error or Cancelled state clears the success flag, so the caller shows no
                    // success notification, and is thrown and caught by the handler below.
                    _isUpdateSuccess = false;
                    throw new Exception($"Ошибка установки модификаций: {currentState}");
                }

                _logger.Log($"Текущий статус модификаций: {currentState}. Ожидаем.");
                // The delay takes the token, so cancellation cuts the wait short instead of
                // waiting out the 100 ms.
                await Task.Delay(100, cancellationToken); // Проверяем каждые 100 мс
            }

            _logger.LogError($"Таймаут ({timeoutSeconds} секунд) ожидания завершения установки модификаций. Продолжаем выполнение.");
        }
        catch (OperationCanceledException)
        {
            _logger.Log("Ожидание установки модификаций отменено.");
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при ожидании установки модификаций: {ex.Message}");
        }
    }

    /// <summary>
    /// Reads the install view's state on the UI thread, and any missing link gives None.
    /// WaitForModificationsReadyAsync treats None as still waiting, and
    /// ApplyUpdatesWithCheckStatusAsync treats it as not Modified.
    /// </summary>
    private async Task<Background.Modifications.Model.States> GetModificationsStateAsync()
    {
        return await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
        {
            return AppContext.GetView()?.Modifications?.Handler?.Install?.View?.State ?? Background.Modifications.Model.States.None;
        });
    }

    /// <summary>
    /// The view is fetched through Task.Run, and the chain to the install view's client is then
    /// walked on the calling thread. Any missing link yields null.
    /// </summary>
    private async Task<Brivavel.Most.Engine.Model.Client> GetCurrentClientAsync(CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var context = await Task.Run(() =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            return AppContext.GetView();
        }, cancellationToken).ConfigureAwait(false);

        return context?.Modifications?.Handler?.Install?.View?.Client;
    }

    /// <summary>
    /// Shows the notification synchronously through the dispatcher, so it can be called from pool
    /// threads. Display errors are logged and not rethrown.
    /// </summary>
    private void ShowTrayNotification(string title, string message, System.Windows.Forms.ToolTipIcon icon, bool rewrite)
    {
        try
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                _trayService.ShowNotification(title, message, icon, rewrite);
            });
        }
        catch (Exception ex)
        {
            _logger.LogError($"Ошибка при показе уведомления: {ex.Message}");
        }
    }

    /// <summary>
    /// Describes one available application update. Only the version is required; the URL and size
    /// are taken as given.
    /// </summary>
    public class ApplicationUpdateSignal
    {
        public string NewVersion { get; set; }
        public string DownloadUrl { get; set; }
        public long Size { get; set; }

        public ApplicationUpdateSignal(string newVersion, string downloadUrl, long size)
        {
            NewVersion = newVersion ?? throw new ArgumentNullException(nameof(newVersion));
            DownloadUrl = downloadUrl;
            Size = size;
        }
    }

    /// <summary>
    /// Carries the version that ProcessVersionUpdatesAsync makes the preferred host version.
    /// </summary>
    public class ConfigurationVersionUpdateSignal
    {
        public string NewVersion { get; set; }

        public ConfigurationVersionUpdateSignal(string newVersion)
        {
            NewVersion = newVersion ?? throw new ArgumentNullException(nameof(newVersion));
        }
    }
}
