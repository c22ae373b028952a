/*
 * Runs a WPF application that allows one running copy. A second copy asks the first to come
 * forward and shuts down. The first copy shows a splash screen and queues setup and main-view
 * creation on the dispatcher, then shows the main view once both are done and the splash's task
 * has finished. Setup creates the logger, sets the storage path, registers services and languages,
 * and starts the host and current-application objects from command-line arguments. On exit, the
 * first copy stamps and saves the window model, then releases its resources.
 */
using Brivavel.Most.Configuration;
using Brivavel.Most.Configuration.Storage.Raw;
using Brivavel.Most.DarkFlat;
using Brivavel.Most.DarkFlat.MainWindow.Infrastructure;
using Brivavel.Most.Helpers;
using Brivavel.Most.Web;
using Talritra;
using Talritra.Application;
using Talritra.Application.Interfaces;
using Talritra.Application.Model;
using Talritra.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ConfigurationStorage = Brivavel.Most.Configuration.Storage.Raw.Storage;
using Exception = System.Exception;

namespace Brivavel.Most
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Stays null until InitializeApplication assigns it, which is why every use goes through a
        /// null check.
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// Resolved again on each access. It works only after ConfigureServices has registered
        /// CurrentApplication as a singleton, so every access returns the same object.
        /// </summary>
        private CurrentApplication _currentApp => ServiceLocator.GetService<CurrentApplication>();

        protected override async void OnStartup(System.Windows.StartupEventArgs e)
        {
            // ВАЖНО: Проверяем, запущен ли уже экземпляр приложения ДО инициализации
            if (!SingleInstanceManager.IsFirstInstance())
            {
                _logger?.Log("Приложение уже запущено - отправляем команду активации");

                // Отправляем команду активации существующему экземпляру
                SingleInstanceManager.ActivateRunningInstance();

                // Закрываем текущий экземпляр
                Shutdown();
                return;
            }

            // Only the first instance reaches this, and it starts listening before any UI is
            // built.
            SingleInstanceManager.StartListening();

            try
            {
                var view = new Splash();
                // Each part runs on the dispatcher. Main view display waits for initialization,
                // view creation and the splash's own task; the continuation runs on the UI thread.
                // Failures are logged and swallowed, so base.OnStartup still runs.
                await Task.WhenAll(InitAppTask(e.Args), CreateMainViewTask(), view.Task).ContinueWith(task =>
                {
                    view.Close();
                    // Rethrows the first failure of the combined tasks. The splash is closed first
                    // so it never stays open, and ShowMainView is skipped when any part failed.
                    task.GetAwaiter().GetResult();
                    this.ShowMainView();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                _logger?.Log(ex);
            }

            base.OnStartup(e);
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            try
            {
                // Очищаем ресурсы только для первого экземпляра
                if (SingleInstanceManager.IsThisInstanceFirst())
                {
                    if (Context.View.Model != null)
                    {
                        var model = Factory.Model(Context.View.Model);
                        if (model?.MainWindow != null)
                        {
                            // Set just before serializing so the exit time is part of the stored
                            // model.
                            model.MainWindow.LastExitTime = DateTime.Now;
                            Storage.Serialize(model);
                        }
                    }

                    Uninitialize();
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. Errors here never stop base.OnExit.
                _logger?.Log($"Ошибка при завершении приложения: {ex.Message}");
            }

            base.OnExit(e);
        }

        private void InitializeApplication(string[] args)
        {
            try
            {
                string dataPath = Talritra.Most.Data.Path;

                // Created first so later failures in this method can be logged. If this line
                // itself throws, the catch falls back to a message box.
                _logger = new AppLogger(dataPath);

                ConfigurationStorage.Path = dataPath;

                ServiceLocator.ConfigureServices(services =>
                {
                    this.ConfigureServices(dataPath, services);
                });

                // The ru-RU dictionary comes from Language.Find, while the be-BY one is built
                // straight from a relative resource URI.
                Talritra.Application.Language.Languages = new List<Talritra.Application.Model.Language>() {
                    new Talritra.Application.Model.Language("ru-RU", "Русский", Talritra.Application.Language.Find("/Resources/lang.ru-RU.xaml")),
                    new Talritra.Application.Model.Language("be-BY", "Беларускі", new ResourceDictionary() { Source = new Uri("/Resources/lang.be-BY.xaml", UriKind.Relative) })
                };

                // The weblink and replay values from the arguments go on to Host.Initialize.
                Factory.Parse(args, out string weblink, out string replay);

                string config = ConfigurationHelper.GetConfiguration(ConfigurationType.Network);
                Host.Initialize(weblink, config, replay);

                // Relies on the service registration above having run earlier in this method.
                _currentApp.Initialize(Talritra.Most.Data.Id, Factory.AssemblyInfo(), dataPath);
                _logger?.Log("Start: " + _currentApp.AssemblyInfo.Assembly.Location);
                _logger?.Log("Id: " + _currentApp.Id.ToString().ToUpper());
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    _logger.Log("Ошибка при инициализации приложения", ex);
                else
                    System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void Uninitialize()
        {
            _currentApp.Uninitialize();
            _logger?.Log("Close");

            // Очищаем ресурсы single instance
            SingleInstanceManager.Cleanup();

            // Runs after the single-instance cleanup and logging, as the last step of shutdown.
            Process.Run(_currentApp.RunOnClose);
        }

        private void ConfigureServices(string dataPath, ServiceCollection services)
        {
            ServiceCollectionServiceExtensions.AddSingleton<CurrentApplication>(services);
            ServiceCollectionServiceExtensions.AddSingleton<IDialogService, DialogService>(services);

            // The factory reads the field when the logger is resolved. This method runs after
            // _logger is assigned, so resolution returns the created logger.
            ServiceCollectionServiceExtensions.AddSingleton<ILogger>(services, x =>
            {
                return _logger;
            });

            ServiceLocatorExtension.ConfigureServices(services);
        }

        private Task InitAppTask(string[] args)
        {
            Action task = () => InitializeApplication(args);
            // The returned task completes when the action has run on the UI thread, and faults if
            // the action throws.
            return Dispatcher.BeginInvoke(task, DispatcherPriority.Background).Task;
        }

        /// <summary>
        /// Queued after InitAppTask at the same Background priority, so the dispatcher runs it
        /// after InitializeApplication.
        /// </summary>
        private Task CreateMainViewTask()
        {
            Action task = () =>
            {
                Context.View = new View(Factory.Model(Storage.Deserialize()));
            };
            return Dispatcher.BeginInvoke(task, DispatcherPriority.Background).Task;
        }

        private void ShowMainView()
        {
            // Called from the continuation that already runs on the UI thread, so Invoke executes
            // the action directly.
            Dispatcher.Invoke(new Action(() =>
            {
                Context.View.Show();
            }));
        }
    }
}
