/*
 * Runs one update cycle at a time. The cycle asks the data provider for local configurations, then
 * for remote transactions, and passes both back to the provider to download and install. It raises
 * UpdatesInstalled only when the provider reports success. A cycle starts either from an explicit
 * RunUpdateCheck call or from a repeating timer. Overlap is prevented by _lockObject together with
 * _currentTask. A manual check that finds nothing also shows a tray notification.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Brivavel.Most.Common.Services.AutoupdateServise
{
    /// <summary>
    /// Сервис автоматического обновления модификаций
    /// </summary>
    public class ModAutoUpdateService : IModAutoUpdateService, IDisposable
    {
        private readonly IModUpdateDataProvider _dataProvider;
        private readonly IModUpdateLogger _logger;

        public event EventHandler UpdatesInstalled;

        private readonly object _lockObject = new object();
        /// <summary>
        /// AutoReset is true, so once started the timer keeps firing every interval until
        /// StopAutoUpdates or Dispose. Each Elapsed callback runs on a thread-pool thread.
        /// </summary>
        private readonly System.Timers.Timer _timer;
        /// <summary>
        /// Holds the running cycle. Null or a completed task means a new cycle may start. The field
        /// is read and written only under _lockObject.
        /// </summary>
        private Task _currentTask;
        private string _pathToClient = string.Empty;
        private string _defaultpathToArchive = string.Empty;
        private bool _disposed = false;

        /// <summary>
        /// The interval is in milliseconds. The timer is created stopped, so nothing runs until
        /// StartAutoUpdates or RunUpdateCheck is called. A null provider or logger throws
        /// ArgumentNullException.
        /// </summary>
        public ModAutoUpdateService(
            IModUpdateDataProvider dataProvider,
            IModUpdateLogger logger,
            double autoUpdateIntervalMs = 30 * 60 * 1000) // По умолчанию 30 минут
        {
            _dataProvider = dataProvider ?? throw new ArgumentNullException(nameof(dataProvider));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            _timer = new System.Timers.Timer(autoUpdateIntervalMs);
            _timer.Elapsed += OnTimerElapsed;
            _timer.AutoReset = true;

            _logger.Log("Сервис автоматического обновления модификаций инициализирован.");
        }

        /// <summary>
        /// Запускает проверку обновлений.
        /// </summary>
        /// <param name="isManualCheck">True, если проверка запущена вручную.</param>
        public void RunUpdateCheck(bool isManualCheck = false)
        {
            lock (_lockObject)
            {
                // The test and the assignment below share one lock, so two ticks, or a tick and a
                // manual request, cannot both start a cycle. The later request is logged and
                // dropped, and a dropped manual request shows no tray notification.
                if (_currentTask != null && !_currentTask.IsCompleted)
                {
                    _logger.Log("Проверка обновлений уже выполняется, пропускаем новый запрос.");
                    return;
                }

                string checkType = isManualCheck ? "ручной" : "автоматической";
                _logger.Log($"Запуск {checkType} проверки обновлений.");
                // Task.Run lets the caller, whether the timer thread or the UI, return at once.
                // Failures inside the cycle are caught and logged there, not reported back here.
                _currentTask = Task.Run(() => CheckForUpdatesAsync(isManualCheck));
            }
        }

        /// <summary>
        /// Запустить фоновую проверку обновлений.
        /// </summary>
        public void StartAutoUpdates()
        {
            // The Enabled check makes repeated calls no-ops that log only once. The first timed
            // check comes after one full interval, not immediately.
            if (!_timer.Enabled)
            {
                _timer.Start();
                _logger.Log($"Фоновая автоматическая проверка обновлений включена. Интервал обновления {Utilites.ServiceHelpers.GetTimeString(_timer.Interval)}");
            }
        }

        public void StopAutoUpdates()
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
                _logger.Log("Фоновая автоматическая проверка обновлений отключена.");
            }
        }

        /// <summary>
        /// Обработчик истечения таймера автоматической проверки.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Timer ticks always count as automatic checks, so a "nothing found" result stays in
            // the log only.
            RunUpdateCheck();
        }

        /// <summary>
        /// Основной метод проверки и установки обновлений.
        /// </summary>
        /// <param name="isManualCheck">True, если проверка запущена вручную.</param>
        private async Task CheckForUpdatesAsync(bool isManualCheck)
        {
            // Each cycle gets its own token source, and its token is passed to every provider
            // call.
            using (CancellationTokenSource cts = new CancellationTokenSource())
            {
                try
                {
                    var cancellationToken = cts.Token;
                    // Шаг 1: Загрузка локальных конфигураций
                    _logger.Log("Загрузка локальных конфигураций...");
                    var localConfigurations = await _dataProvider.LoadLocalConfigurationsAsync(cancellationToken).ConfigureAwait(false);
                    // Without local configurations the cycle stops before the server is contacted.
                    if (localConfigurations == null)
                    {
                        _logger.LogError("Не удалось загрузить локальные конфигурации.");
                        return;
                    }

                    // Шаг 2: Проверка обновлений на сервере
                    _logger.Log("Проверка обновлений на сервере...");
                    var remoteTransactions = await _dataProvider.CheckForUpdatesAsync(cancellationToken).ConfigureAwait(false);
                    // A null list and an empty list both mean "no updates". Only a manual check
                    // reports this to the user.
                    if (remoteTransactions == null || remoteTransactions.Count == 0)
                    {
                        _logger.Log("Обновления не найдены.");
                        if (isManualCheck)
                        {
                            await ShowManualCheckNotificationAsync("Обновления не найдены.");
                        }
                        return;
                    }

                    // Шаг 3: Загрузка и установка обновлений
                    _logger.Log("Начинаем загрузку и установку обновлений...");
                    var success = await _dataProvider.DownloadAndInstallUpdatesAsync(
                        localConfigurations,
                        remoteTransactions,
                        cancellationToken
                        ).ConfigureAwait(false);

                    // Subscribers are invoked on the background thread that runs the cycle. An
                    // exception thrown by a handler lands in the general catch below.
                    if (success)
                    {
                        _logger.Log("Обновления успешно установлены.");
                        // Уведомляем подписчиков об успешном обновлении
                        UpdatesInstalled?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        _logger.Log("Обновления не установлены.");
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is logged as a normal message, not as an error.
                    _logger.Log("Проверка обновлений была отменена.");
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged. The cycle ends, and the next tick or
                    // request can try again.
                    _logger.LogError($"Ошибка при проверке/установке обновлений: {ex.Message}");
                }
                finally
                {
                    // Сбрасываем текущую задачу после завершения
                    lock (_lockObject)
                    {
                        // RunUpdateCheck holds this same lock while it stores the task, so this
                        // reset waits until that store is finished and the field really ends up
                        // null.
                        _currentTask = null;
                    }
                }
            }
        }

        /// <summary>
        /// Показать уведомление при ручной проверке.
        /// </summary>
        private async Task ShowManualCheckNotificationAsync(string message)
        {
            // Any failure while finding the tray service or showing the message is caught and
            // logged, so a "no updates" result never becomes a failed cycle.
            try
            {
                // The manual check is started from the tray, so its answer appears there.
                Talritra.ServiceLocator.GetService<TrayService.ITrayService>().ShowNotification("Проверка обновлений", message);
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                _logger.LogError($"Ошибка при показе уведомления: {ex.Message}");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls harmless. Only the timer is released here; the
        /// provider and logger are supplied from outside and are left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _timer?.Dispose();
                }

                _disposed = true;
            }
        }
    }
}
