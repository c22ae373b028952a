/*
 * Builds the application's views from a Model and shows them. The constructor resolves services
 * and creates the application view and the main window, then the clients, configurations,
 * modifications and settings views. Show wires the Handler, records the view in AppContext, brings
 * the window forward, sets the application state and starts mod auto-updates when enabled. The
 * Model property builds a new snapshot from the views on every read.
 */
using System;

using Talritra;
using Talritra.Application;

using Brivavel.Most.Engine.Services;
using Brivavel.Most.Common.Services.AutoupdateServise;

using MainWindowFactory = Brivavel.Most.DarkFlat.MainWindow.Factory;
using ApplicationFactory = Brivavel.Most.DarkFlat.Application.Factory;
using ModificationsStateProcessor = Brivavel.Most.DarkFlat.Modifications.Handler.StateProcessor;
using static Brivavel.Most.Background.Application.Model;

namespace Brivavel.Most.DarkFlat
{
    public class View
    {
        public Handler Handler;

        /// <summary>
        /// It is resolved from the service locator on every access and is not cached.
        /// </summary>
        private CurrentApplication _currentApp => ServiceLocator.GetService<CurrentApplication>();

        /// <summary>
        /// The three services are resolved first and passed in, so they must be registered before a
        /// view is built.
        /// </summary>
        public View(Model model)
        {
            var mainWindowFactory = ServiceLocator .GetService<MainWindowFactory>();
            var settingsService = ServiceLocator .GetService<ISettingsService>();
            var modificationsStateProcessor = ServiceLocator .GetService<ModificationsStateProcessor>();

            // The one application view: the main window shows it, and the Handler binds its state
            // processor to it.
            this.Application = ApplicationFactory.View();

            // The main window is stored both here and on the current application's MainWindow.
            _currentApp.MainWindow.Window = this.MainWindow = mainWindowFactory.View(
                model .MainWindow,
                settingsService,
                modificationsStateProcessor,
                this.Application
            );

            this.Clients = Brivavel.Most.DarkFlat.Clients.Factory.View(model.Clients);
            this.Configurations = Brivavel.Most.DarkFlat.Configurations.Factory.View();
            this.Modifications = Brivavel.Most.DarkFlat.Modifications.Factory.View(model.MediaPlayer);
            // Settings must come after Clients, since it takes Clients.Model.
            this.Settings = Brivavel.Most.DarkFlat.Settings.Factory.View(this.Clients.Model, model.MainWindow, settingsService);
        }

        /// <summary>
        /// Every read creates a new Model from the views' current state and regenerates the raw
        /// client list from the clients model.
        /// </summary>
        public Model Model => new Model()
        {
            MainWindow = MainWindow.Model,
            Clients = Brivavel.Most.Engine.Factory.Model.Clients.Generate(this.Clients.Model),
            MediaPlayer = this.Modifications.PlayerModel
        };
        public Brivavel.Most.DarkFlat.Clients.View Clients { get; set; }
        public Configurations.View Configurations { get; set; }
        public Modifications.View Modifications { get; set; }
        public Settings.View Settings { get; set; }
        public MainWindow.View MainWindow { get; set; }
        public Application.View Application { get; set; }

        public void Show()
        {
            // The Handler is created here rather than in the constructor, because it needs every
            // view part and the settings menu context to exist.
            this.Handler = new Handler(this);
            // AppContext holds this view only weakly. It stays reachable there only while
            // something else references it.
            AppContext.SetView(this);

            this.MainWindow.Show();
            this.MainWindow.Activate();

            // Turning Topmost on and then straight off raises the window above others without
            // leaving it pinned on top.
            this.MainWindow.Topmost = true;
            this.MainWindow.Topmost = false;
            this.MainWindow.Focus();

            // The state is set after the Handler has attached the handlers.
            this.Application.State = States.Generate;
            Brivavel.Most.Settings.Commands.Initialize();

            var settings = ServiceLocator.GetService<ISettingsService>();
            var autoUpdatesService = Talritra.ServiceLocator.GetService<IModAutoUpdateService>();
            // Auto-updates are checked only once, at show time. Changing the setting later has no
            // effect here.
            if (settings.CurrentSettings.AutoUpdateMods)
                autoUpdatesService.StartAutoUpdates();
        }
    }
}
