/*
 * Runs an upgrade and repair workflow for the attached view. Process reads the state of the view's
 * status model and runs the step for it. It is called when a different view is attached and
 * whenever that view raises StateChanged. Steps pass the model to Storage methods (Repair, Check,
 * Download), start an installer, or change the menu or configurations through Context.View. Two
 * command bindings only write a state and leave the work to Process. State, Model and
 * DownloadProgress all go through View, so a view must be attached before commands run.
 */
using Brivavel.Most.Background.Application;
using Talritra.GameCenter;

using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using States = Brivavel.Most.Background.Application.Model.States;

namespace Brivavel.Most.DarkFlat.Application.Handler
{
    public class StateProcessor : Talritra.Application.Handler.WindowHandler
    {
        #region Construction

        /// <summary>
        /// The Upgrade command maps to Request, which Check handles, and DownloadUpgrade maps to
        /// Setup, which Download handles.
        /// </summary>
        public StateProcessor()
        {
            Bindings = new List<CommandBinding>(){ new
            CommandBinding(Talritra.Application.Commands.Upgrade, OnUpgrade),
            new CommandBinding(Talritra.Application.Commands.DownloadUpgrade, OnDownloadUpgrade)};
        }

        #endregion

        #region Initialization

        public override void Dispose()
        {
            // Clearing View first runs the setter, which unsubscribes OnStateChanged from the old
            // view; null runs no step.
            View = null;
            base.Dispose();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Both properties dereference View on each access, so they throw NullReferenceException
        /// while no view is attached.
        /// </summary>
        public Status.Model Model => View.Status.Model;
        public Brivavel.Most.Background.Model DownloadProgress => View.Status.DownloadProgress;

        /// <summary>
        /// Assigning a different view moves the StateChanged subscription and immediately runs the
        /// step for its current state; assigning the same view does nothing, and null runs no step.
        /// </summary>
        public View View
        {
            get => view;
            set
            {
                if (view != value)
                {
                    // The handler is detached from the outgoing view first, so the old view can no
                    // longer trigger Process.
                    Unsubscribe(view);
                    view = value;
                    Subscribe(view);
                    if (view != null)
                    {
                        Process();
                    }
                }
            }
        }
        private View view;

        private void Subscribe(View view)
        {
            if (view != null)
            {
                view.StateChanged += OnStateChanged;
            }
        }

        private void Unsubscribe(View view)
        {
            if (view != null)
            {
                view.StateChanged -= OnStateChanged;
            }
        }

        /// <summary>
        /// This has no field of its own: it reads and writes the attached view's model directly.
        /// </summary>
        public States State
        {
            get => Model.State;
            set => Model.State = value;
        }

        #endregion

        #region Methods

        private void OnUpgrade(object sender, ExecutedRoutedEventArgs e)
        {
            State = States.Request;
        }

        private void OnDownloadUpgrade(object sender, ExecutedRoutedEventArgs e)
        {
            State = States.Setup;
        }

        /// <summary>
        /// Every change reruns the whole dispatch against the current state, not against the value
        /// that was raised.
        /// </summary>
        private void OnStateChanged(object sender, States e) => Process();

        /// <summary>
        /// The state names are offset from the work done: Setup downloads, and Download runs the
        /// installer. Error states report once and keep the progress display prolonged. Generate,
        /// the shell's first state, repairs as Opened does; Upgrade checks again as Request does.
        /// </summary>
        private void Process()
        {
            switch (State)
            {
                case States.Generate:
                case States.Opened: Repair(); break;
                // Repaired does no work itself; it moves the model straight on to Request.
                case States.Repaired: State = States.Request; break;
                case States.Upgrade:
                case States.Request: Check(); break;
                case States.Setup: Download(); break;
                case States.Download: Setup(); break;
                case States.Done: Done(); break;
                case States.Unavailable: Unavailable(); break;
                // ClientsError and UpdateError each send a fixed error key and then keep the
                // progress display prolonged.
                case States.ClientsError: Talritra.CAT.Commands.SendError.Execute("App.Download"); DownloadProgress.IsProlonged = true; break;
                case States.UpdateError: Talritra.CAT.Commands.SendError.Execute("App.Check"); DownloadProgress.IsProlonged = true; break;
                case States.LoginError:
                    // Login is reported only when Login.ErrorsOccurred is true, but the display is
                    // prolonged either way.
                    if (Login.ErrorsOccurred)
                    {
                        Talritra.CAT.Commands.SendError.Execute("WGC.API.Login");
                    }
                    DownloadProgress.IsProlonged = true;
                    break;
                // These three states send no report; they only prolong the display.
                case States.InternetError:
                case States.RestartRequired:
                case States.UpgradeError: DownloadProgress.IsProlonged = true; break;
            }
        }

        private void Unavailable()
        {
            // The main window menu is switched to its Empty state.
            Context.View.MainWindow.Menu.ViewModel.State = Brivavel.Most.DarkFlat.Menu.ViewModel.States.Empty;
            DownloadProgress.IsProlonged = true;
        }

        private void Repair()
        {
            // The main window's context is pointed at this view before Storage runs; Check does
            // the same.
            Context.View.MainWindow.Context = View;
            Brivavel.Most.Background.Application.Storage.Repair(Model, Context.View.Clients.Model);
        }

        private void Check()
        {
            Context.View.MainWindow.Context = View;
            Brivavel.Most.Background.Application.Storage.Check(Model);
        }

        private void Download()
        {
            Brivavel.Most.Background.Application.Storage.Download(Model, DownloadProgress);
        }

        private void Setup()
        {
            // A null or empty upgrade path makes this step do nothing, with no state change and no
            // report.
            if (!string.IsNullOrEmpty(_currentApp.Upgrade.Path))
            {
                // With UseShellExecute false, the file named by the path is started as the process
                // itself, with "/SILENT" as its argument; RunAndClose receives this start info.
                var startInfo = new ProcessStartInfo
                {
                    UseShellExecute = false,
                    FileName = _currentApp.Upgrade.Path,
                    Arguments = "/SILENT"
                };
                _currentApp.RunAndClose(startInfo);
            }
        }

        private void Done()
        {
            // Completion sets the configurations state to Created.
            Context.View.Configurations.State = Background.Configurations.Model.States.Created;
        }

        #endregion
    }
}
