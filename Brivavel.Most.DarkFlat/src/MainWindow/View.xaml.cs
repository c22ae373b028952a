/*
 * Main window code-behind that ties the window to its services. The constructor builds a
 * MainWindowViewModel over this window and the tray, settings, auto-update, navigation and report
 * services, makes it the data context and starts tray handling. Window state changes and closing
 * both go through the minimize-to-tray setting, so minimizing or closing can hide the window from
 * the taskbar instead of ending it, unless isCalledFromTray is set. Context swaps the single
 * section shown in ViewHolder, and Model regenerates the window view model.
 */
using Brivavel.Most.Common.Services.TrayService;
using Brivavel.Most.DarkFlat.Application;
using Brivavel.Most.DarkFlat.Languages;
using Brivavel.Most.DarkFlat.MainWindow.Buttons;
using Brivavel.Most.DarkFlat.Menu;
using Brivavel.Most.DarkFlat.MainWindow.ViewModels;
using Brivavel.Most.DarkFlat.Modifications.Handler;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Engine.Services;
using Talritra;
using Talritra.Application;
using Talritra.Application.Model;
using Talritra.Application.ViewModel;
using Talritra.Control;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Window = Talritra.Application.Model.Window;

namespace Brivavel.Most.DarkFlat.MainWindow
{
    public partial class View
    {
        private readonly ITrayService _trayService;
        private readonly ISettingsService _settingsService;
        private readonly Common.Services.ReportServices.IReportRunnerService _reportRunnerService;
        private readonly StateProcessor _stateInstall;
        private Window model;
        private Talritra.Application.ViewModel.Window viewModel;
        public View(
            ISettingsService settingsService,
            StateProcessor stateInstall,
            ITrayService trayService,
            Application.View applicationView)
        {
            InitializeComponent();

            _settingsService = settingsService;
            _stateInstall = stateInstall;
            _trayService = trayService;

            // Auto-update, navigation and the report runner come from ServiceLocator; the other
            // services arrive as parameters.
            var autoUpdateService = ServiceLocator.GetService<Common.Services.AutoupdateServise.IModAutoUpdateService>();
            var navigationService = ServiceLocator.GetService<Common.Services.NavigationService.INavigationService>();
            _reportRunnerService = ServiceLocator.GetService<Common.Services.ReportServices.IReportRunnerService>();

            MainViewModel = new MainWindowViewModel(
                this, // Передаем себя
                _trayService,
                _settingsService,
                _stateInstall,
                autoUpdateService,
                navigationService, // Передаем сервис
                _reportRunnerService);
                
            // Setting Model to a new value later replaces this DataContext with the generated
            // window view model, as the ViewModel setter shows.
            DataContext = MainViewModel;

            ApplicationView = applicationView;
            // The application view handed in is shown until a section takes its place.
            Context = applicationView;

            // The tray gets the window itself here; OnWindowStateChanged later keeps its icon in
            // step with the window state.
            _trayService.Initialize(this);
            // Starts false, so a close first goes through the minimize-to-tray check in OnClosing.
            isCalledFromTray = false;
            this.StateChanged += OnWindowStateChanged;
        }
        
        #region IDisposable
        public void Dispose()
        {
        }
        #endregion

        #region Свойства

        /// <summary>
        /// The exit command sets this to true so that OnClosing really closes the window, even when
        /// minimize-to-tray is on.
        /// </summary>
        public bool isCalledFromTray { get; set; }

        public Window WindowModel => Model;

        public MainWindowViewModel MainViewModel { get; }
        public Application.View ApplicationView { get; private set; }

        public Window Model
        {
            get => model;
            set
            {
                // Only a different model triggers a rebuild; assigning the same one keeps the
                // current view model and data context.
                if (model != value)
                {
                    model = value;
                    ViewModel = Talritra.Application.Factory.ViewModel.Window.Generate(value);
                }
            }
        }

        public Talritra.Application.ViewModel.Window ViewModel
        {
            get => viewModel;
            // Build runs on the value passed in, and its result is stored in the field and made
            // the DataContext in one step.
            protected set => DataContext = viewModel = Talritra.Application.Factory.ViewModel.Window.Build(value);
        }

        public UIElement Context
        {
            // Returns the first child of ViewHolder, or null when ViewHolder is empty.
            get => ViewHolder.Children.Count > 0 ? ViewHolder.Children[0] : null;
            set
            {
                // Clearing first keeps at most one section in ViewHolder; a null value leaves it
                // empty.
                ViewHolder.Children.Clear();
                if (value != null)
                {
                    ViewHolder.Children.Add(value);
                }
                // Asks WPF to re-query CanExecute so that command-bound controls reflect the new
                // section.
                CommandManager.InvalidateRequerySuggested();
            }
        }
        #endregion



        #region Обработчики событий и методы окна

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            // Passes false only while the window is minimized.
            _trayService.UpdateIcon(WindowState != WindowState.Minimized);

            // The window leaves the taskbar only on minimize with the setting on; any other state
            // brings the taskbar button back.
            if (WindowState == WindowState.Minimized)
            {
                if (_settingsService.CurrentSettings.MinimizeToTrayInsteadClosing)
                {
                    ShowInTaskbar = false;
                }
            }
            else
            {
                ShowInTaskbar = true;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();

            // Applies the chrome for the state the window loads in; for example, Maximized gives a
            // single border and a 7-pixel border thickness.
            SetState(WindowState);
            ShowInTaskbar = true;
            Activate();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // A window that is not loaded closes without the tray check and without saving its
            // bounds.
            if (IsLoaded)
            {
                // Example: with the setting on and isCalledFromTray false, a close becomes a
                // minimize and is cancelled; if either condition differs, the bounds are saved to
                // the model and ApplicationCommands.Close is executed on this window.
                if (!isCalledFromTray && _settingsService.CurrentSettings.MinimizeToTrayInsteadClosing)
                {
                    e.Cancel = true;
                    WindowState = WindowState.Minimized;
                    ShowInTaskbar = false;
                }
                else
                {
                    Model.RestoreBounds = RestoreBounds;
                    ApplicationCommands.Close.Execute(null, this);
                }
            }
        }

        /// <summary>
        /// Called by the buttons control's close command. With the setting off, Close raises
        /// Closing, and OnClosing then takes its else branch.
        /// </summary>
        public void HandleCloseCommand()
        {
            if (_settingsService.CurrentSettings.MinimizeToTrayInsteadClosing)
            {
                WindowState = WindowState.Minimized;
                ShowInTaskbar = false;
            }
            else
            {
                this.Close();
            }
        }
        #endregion
        /// <summary>
        /// A maximized window gets a standard border, no resizing, a 7-pixel border and a height
        /// capped at the maximized primary screen height. Every other state goes borderless and
        /// resizable with no height cap.
        /// </summary>
        private void SetState(WindowState windowState)
        {
            if (windowState == WindowState.Maximized)
            {
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.ResizeMode = ResizeMode.NoResize;
                this.BorderThickness = new Thickness(7);
                this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            }
            else
            {
                this.WindowStyle = WindowStyle.None;
                this.BorderThickness = new Thickness(0);
                this.ResizeMode = ResizeMode.CanResize;
                this.MaxHeight = double.PositiveInfinity;
            }
        }
    }
}
