/*
 * View model behind the main window and the tray menu. The constructor builds the window, tray and
 * report commands and wires each tray event to one of them, so tray clicks and bound controls
 * share the same code paths. It also starts automatic mod updates when the settings ask for them,
 * navigates to the manual modifications page after updates are installed, and keeps tray behavior
 * in step with settings changes. The information view is opened through ExecuteInformationMenu,
 * which retries and dispatches onto the UI thread; report creation opens that view both before and
 * after generating a report.
 */
using Brivavel.Most.Common.Services.AutoupdateServise;
using Brivavel.Most.Common.Services.NavigationService;
using Brivavel.Most.Common.Services.TrayService;
using Brivavel.Most.Common.Services.ReportServices;
using Brivavel.Most.Common.Utilites;
using Brivavel.Most.DarkFlat.MainWindow.Infrastructure;
using Brivavel.Most.DarkFlat.Modifications.Handler;
using Brivavel.Most.Engine.Services;
using Talritra;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Window = System.Windows.Window;
using Exception = System.Exception;

namespace Brivavel.Most.DarkFlat.MainWindow.ViewModels
{
    public class MainWindowViewModel
    {
        #region Поля и Свойства

        /// <summary>
        /// Held as a plain WPF window; exit acts only when it is the main window View, because it
        /// needs that view's isCalledFromTray and Model.
        /// </summary>
        private readonly Window _window;
        private readonly ITrayService _trayService;
        /// <summary>
        /// Stops this view model from starting a second report run while one is being awaited.
        /// </summary>
        private bool _isReportCreationInProgress = false;
        private readonly IReportRunnerService _reportRunnerService;
        private readonly ISettingsService _settingsService;
        private readonly INavigationService _navigationService;
        private readonly IModAutoUpdateService _modAutoUpdateService;
        private readonly StateProcessor _stateInstall;

        public ICommand ExitCommand { get; }
        public ICommand ToggleWindowCommand { get; }
        public ICommand CreateReportCommand { get; }
        public ICommand CheckUpdatesCommand { get; }
        public ICommand RefreshModsMenuCommand { get; }
        public ICommand RefreshInfoMenuCommand { get; }
        public ICommand RefreshSettingsMenuCommand { get; }
        public RelayCommand<bool> AutoUpdateCommand { get; }

        #endregion

        #region Конструктор

        public MainWindowViewModel(
            Window window,
            ITrayService trayService,
            ISettingsService settingsService,
            StateProcessor stateInstall,
            IModAutoUpdateService modAutoUpdateService,
            INavigationService navigationService,
            IReportRunnerService reportRunnerService)
        {
            _window = window;
            _trayService = trayService;
            _stateInstall = stateInstall;
            _settingsService = settingsService;
            _navigationService = navigationService;
            _modAutoUpdateService = modAutoUpdateService;

            ExitCommand = new RelayCommand(ExecuteExit);
            ToggleWindowCommand = new RelayCommand(ExecuteToggleWindow);
            CheckUpdatesCommand = new RelayCommand(ExecuteCheckUpdates);
            AutoUpdateCommand = new RelayCommand<bool>(ExecuteAutoUpdate);
            RefreshInfoMenuCommand = new RelayCommand(ExecuteInformationMenu);
            // Modifications and settings selection reuse the shared menu commands directly.
            RefreshModsMenuCommand = Commands.SelectModificationsItem;
            RefreshSettingsMenuCommand = Commands.SelectSettingsItem;
            _reportRunnerService = reportRunnerService;
            // The lambda is async, so Execute returns at the first await and the report keeps
            // running after that.
            CreateReportCommand = new RelayCommand(async () => await ExecuteCreateReportAsync());

            // Each tray event goes through the matching command's Execute with a null parameter,
            // except the auto-update toggle, which passes its bool.
            _trayService.ExitRequested += (s, e) => ExitCommand.Execute(null);
            _trayService.ToggleWindowRequested += (s, e) => ToggleWindowCommand.Execute(null);
            _trayService.CheckUpdatesRequested += (s, e) => CheckUpdatesCommand.Execute(null);
            _trayService.CreateReportRequested += (s, e) => CreateReportCommand.Execute(null);
            _trayService.RefreshInfoMenuRequested += (s, e) => RefreshInfoMenuCommand.Execute(null);
            _trayService.AutoUpdateToggled += (s, isEnabled) => AutoUpdateCommand.Execute(isEnabled);
            _modAutoUpdateService.UpdatesInstalled += async (s, e) =>
            {
                try
                {
                    // With ConfigureAwait(false) the continuation may run off the UI thread; only
                    // logging can follow it here.
                    await _navigationService.NavigateToAsync("Modifications", "Manual").ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Logger.Log($"Ошибка при переходе на вкладку модификаций: {ex.Message}");
                }
            };
            settingsService.SettingsChanged += OnSettingsChanged;
            // Auto-updates start at construction only when the saved settings enable them; later
            // changes go through ExecuteAutoUpdate.
            if (_settingsService.CurrentSettings.AutoUpdateMods)
            {
                _modAutoUpdateService.StartAutoUpdates();
            }
            _reportRunnerService = reportRunnerService; 
        }

        #endregion

        #region Методы команд

        private void ExecuteExit()
        {
            // Auto-updates are stopped before the window closes.
            _modAutoUpdateService.StopAutoUpdates();
            if (_window is View mainWindow)
            {
                // Setting isCalledFromTray first makes OnClosing skip the minimize-to-tray branch,
                // so the window really closes.
                mainWindow.isCalledFromTray = true;
                mainWindow.Model.RestoreBounds = mainWindow.RestoreBounds;
                ApplicationCommands.Close.Execute(null, mainWindow);
            }
        }

        private void ExecuteToggleWindow()
        {
            // The window counts as hidden when it is minimized or off the taskbar, and either case
            // restores it.
            if (_window.WindowState == WindowState.Minimized || !_window.ShowInTaskbar)
            {
                _window.WindowState = WindowState.Normal;
                _window.ShowInTaskbar = true;
                _window.Activate();
                // Turning Topmost on and then off brings the window to the front without leaving
                // it always on top.
                _window.Topmost = true;
                _window.Topmost = false;
            }
            else
            {
                _window.WindowState = WindowState.Minimized;
                // The taskbar button is hidden only when minimize-to-tray is on.
                if (_settingsService.CurrentSettings.MinimizeToTrayInsteadClosing)
                {
                    _window.ShowInTaskbar = false;
                }
                else
                {
                    _window.ShowInTaskbar = true;
                }
            }
        }

        private void ExecuteCheckUpdates()
        {
            try
            {
                // Manual checks pass isManualCheck. Errors are logged and not shown.
                _modAutoUpdateService.RunUpdateCheck(isManualCheck: true);
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка при запуске обновления: {ex.Message}");
            }
        }

        /// <summary>
        /// Up to three attempts, and attempts two and three wait a delay from
        /// ServiceHelpers.CalculateExponentialBackoff first. Async void, so callers cannot await it and no
        /// exception may escape.
        /// </summary>
        private async void ExecuteInformationMenu()
        {
            // Trace: the attempt at retryCount 0 runs at once. A non-fatal failure is logged and
            // retryCount becomes 1, so the next attempt waits the backoff delay for 1; retryCount
            // 2 works the same way. A failure at retryCount 2, or any fatal one, goes to the last
            // catch and breaks.
            int maxRetries = 3;
            int retryCount = 0;

            while (retryCount < maxRetries)
            {
                try
                {
                    if (retryCount > 0)
                    {
                        int delayMs = ServiceHelpers.CalculateExponentialBackoff(retryCount, 500, 1000);
                        Logger.Log($"[ExecuteInformationMenu] Повторная попытка {retryCount}/{maxRetries} через {delayMs}мс...");
                        await System.Threading.Tasks.Task.Delay(delayMs);
                    }

                    await ExecuteGoToInformationMenu();
                    return; // Успешно выполнено, выходим из метода
                }
                catch (Exception ex) when (retryCount < maxRetries - 1 && !ServiceHelpers.IsFatalException(ex))
                {
                    Logger.Log($"[ExecuteInformationMenu] Ошибка (попытка {retryCount + 1}): {ex.Message}");
                    // Продолжаем цикл для повторной попытки
                }
                catch (Exception ex)
                {
                    Logger.Log($"[ExecuteInformationMenu] Финальная ошибка: {ex.Message}");
                    break;
                }

                retryCount++;
            }

            // Reached only through the break, since every other path returns or loops again; the
            // message names maxRetries whatever number of attempts actually ran.
            Logger.Log($"[ExecuteInformationMenu] Не удалось выполнить ExecuteInformationMenu после {maxRetries} попыток");
        }

        private void ExecuteAutoUpdate(bool isEnabled)
        {
            // The flag is written on the CurrentSettings object, which is then passed to
            // SaveSettings with a null second argument.
            var settings = _settingsService.CurrentSettings;
            settings.AutoUpdateMods = isEnabled;

            _settingsService.SaveSettings(settings, null);

            // Starting or stopping follows the new flag, in the same way as the check made in the
            // constructor.
            if (isEnabled)
            {
                _modAutoUpdateService.StartAutoUpdates();
            }
            else
            {
                _modAutoUpdateService.StopAutoUpdates();
            }
        }

        private async Task ExecuteCreateReportAsync()
        {
            // Two guards: the local flag catches repeated calls from this view model, and
            // ReportStateService catches a generation that is already running elsewhere.
            if (_isReportCreationInProgress || ReportStateService.Instance.IsReportGenerating)
            {
                Logger.Log("Создание отчета уже запущено, пропускаем дублирующий вызов");
                return;
            }

            _isReportCreationInProgress = true;
            try
            {
                // Not awaited: ExecuteInformationMenu is async void, so this call only starts the
                // switch to the information view and report generation begins right away.
                ExecuteInformationMenu();

                // The service is resolved again from ServiceLocator here instead of being read
                // from the field.
                var reportRunnerService = ServiceLocator.GetService<IReportRunnerService>();

                if (reportRunnerService == null)
                {
                    Logger.Log("Ошибка: сервис IReportRunnerService не зарегистрирован в DI контейнере");
                    // Returning here still runs the finally block, so the flag is cleared and the
                    // information view is opened again.
                    return;
                }

                await reportRunnerService.RunReportGenerationAsync(null);
            }
            finally
            {
                _isReportCreationInProgress = false;
                // The flag is cleared whether generation succeeds or throws, and the information
                // view is requested again afterwards.
                ExecuteInformationMenu();
            }
        }

        private void OnSettingsChanged(object sender, Engine.Model.Settings newSettings)
        {
            // Only the minimize-to-tray flag is passed on to the tray.
            _trayService.UpdateTrayBehavior(newSettings.MinimizeToTrayInsteadClosing);
        }

        private async Task ExecuteGoToInformationMenu()
        {
            // Throwing instead of returning lets the retry loop in ExecuteInformationMenu count a
            // missing or shutting-down dispatcher as a failed attempt.
            if (System.Windows.Application.Current?.Dispatcher == null || System.Windows.Application.Current.Dispatcher.HasShutdownStarted)
            {
                throw new InvalidOperationException("[ExecuteInformationMenu] Диспетчер UI недоступен");
            }

            // At ApplicationIdle priority the switch runs after pending higher-priority UI work.
            // It selects the settings section first and then its information item.
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                Commands.SelectSettingsItem.Execute(null);
                Brivavel.Most.Settings.Commands.SelectInformationItem.Execute(null);
            }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        #endregion
    }
}
