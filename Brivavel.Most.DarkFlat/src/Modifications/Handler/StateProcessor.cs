/*
 * Acts on each modifications state of the view. It switches the main menu between its normal and
 * downloading item sets, starts installing from backup, reports finished installs and sends error
 * reports. Process runs when the view is set and on each StateChanged. IsProlongedChanged only
 * re-checks the download case. Configurations is set from outside and supplies the names for the
 * Backup install.
 */
namespace Brivavel.Most.DarkFlat.Modifications.Handler
{
    public class StateProcessor
    {
        private View view;
        public View View
        {
            get => this.view;
            set
            {
                if (this.view != value)
                {
                    this.Unsubscribe(this.view);
                    this.view = value;
                    this.Subscribe(this.view);
                    // Processing on assignment applies the view's current state at once, not only
                    // later changes.
                    this.Process();
                }
            }
        }

        private void Subscribe(View view)
        {
            if (view != null)
            {
                view.StateChanged += new System.EventHandler<Background.Modifications.Model.States>(this.OnStateChanged);
                view.IsProlongedChanged += new System.EventHandler<bool>(this.OnIsProlongedChanged);
            }
        }

        private void Unsubscribe(View view)
        {
            if (view != null)
            {
                view.IsProlongedChanged -= new System.EventHandler<bool>(this.OnIsProlongedChanged);
                view.StateChanged -= new System.EventHandler<Background.Modifications.Model.States>(this.OnStateChanged);
            }
        }

        public Status.Model Model => this.View.Status.Model;

        public Background.Model DownloadProgress => this.View.Status.DownloadProgress;

        public Engine.Model.Client Client => this.View.Model.Client;

        public Configurations.View Configurations { get; set; }

        public Background.Modifications.Model.States State
        {
            // Without a view, State reads as Unknown, which Process only logs.
            get => this.View?.State ?? Background.Modifications.Model.States.Unknown;
            set
            {
                if (this.View != null)
                {
                    this.View.State = value;
                }
            }
        }

        public bool IsProlonged => this.view?.IsProlonged == true;

        private void OnStateChanged(object sender, Background.Modifications.Model.States e)
        {
            this.Process();
        }

        private void OnIsProlongedChanged(object sender, bool e)
        {
            // A change of IsProlonged either way triggers the check; its new value is not used.
            this.Downloading();
        }

        private void Downloading()
        {
            if (this.State == Background.Modifications.Model.States.Download)
            {
                // The menu then shows only the diagnosis entry, replacing the main entries.
                Context.View.MainWindow.Menu.ViewModel.State = DarkFlat.Menu.ViewModel.States.Downloading;
            }
        }

        private void Process()
        {
            Talritra.Logger.Log($"=== [Tanki.Most.DarkFlat.Modifications.Handler.StateProcessor] current state : {this.State} ===");

            // States without a case here, including Unknown, are only logged.
            switch (this.State)
            {
                case Background.Modifications.Model.States.Normal:
                case Background.Modifications.Model.States.Modified:
                    // Normal and Modified both bring back the three main menu entries.
                    Context.View.MainWindow.Menu.ViewModel.State = DarkFlat.Menu.ViewModel.States.Normal;
                    break;

                case Background.Modifications.Model.States.Backup:

                    {
                        // Names are the configuration keys. A missing Configurations or model
                        // gives an empty set rather than null.
                        var names = new System.Collections.Generic.HashSet<string>(this.Configurations?.Model?.Keys ?? System.Linq.Enumerable.Empty<string>());
                        Background.Modifications.Storage.Install(this.Client, names, this.Model, this.DownloadProgress);
                    }

                    break;

                case Background.Modifications.Model.States.Download:
                    this.Downloading();
                    break;

                case Background.Modifications.Model.States.Finished:
                    {
                        // The view goes back to Normal before the install is reported. If the view
                        // raises StateChanged for this, Process runs again for Normal and restores
                        // the main entries first.
                        this.State = Background.Modifications.Model.States.Normal;
                        // The installed names are generated from the client and passed with it
                        // into the report's parameters.
                        var names = Installed.Factory.Names.Generate(this.Client);
                        var parameters = Talritra.Hole.Factory.Action.ModsWasInstalled.Generate(this.Client, names);
                        Talritra.Hole.Commands.ModsWasInstalled.Execute(parameters);
                    }

                    break;

                case Background.Modifications.Model.States.ErrorAppAccess:
                    {
                        // Only the error key and the client go into this report.
                        var parameters = Talritra.CAT.Factory.Error.Most.Generate("App.Access", this.Client);
                        Talritra.CAT.Commands.SendError.Execute(parameters);
                    }

                    break;
                case Background.Modifications.Model.States.ErrorBackupIntegrity:
                    {
                        var names = Installed.Factory.Names.Generate(this.Client);
                        // The corrupted modification is sent along with the installed names and
                        // the client.
                        var corrupted = this.Model.CorruptedModification;
                        var parameters = Talritra.CAT.Factory.Error.Most.Generate("Mods.Install", this.Client, names, corrupted);
                        Talritra.CAT.Commands.SendError.Execute(parameters);
                    }

                    break;
            }
        }
    }
}
