/*
 * Updates the cached configurations from the web as a background job. Run stores the currently
 * loaded configurations and the status Model, then starts the worker. OnWork clears the error,
 * marks Updating and runs Update. Update downloads the raw configurations; only when they differ
 * from the loaded ones does it download their transactions and execute them. OnCompleted then maps
 * the outcome to Determined, ErrorUpdate or InternetError.
 */
using System;
using System.ComponentModel;
using System.Net;
using Talritra;
using Exception = System.Exception;
using Configuration = Brivavel.Most.Configuration;
using Engine = Brivavel.Most.Engine;
using Web = Brivavel.Most.Web;

namespace Brivavel.Most.Background.Configurations
{
    public class Updater : Background.Downloader
    {
        protected Configuration.Model.Configurations Configurations;
        protected Model Status;

        public Updater() : base("Configurations.Updater")
        {
        }

        public void Run(Configuration.Model.Configurations configurations, Model status, Background.Model model)
        {
            // Kept for HasChanges and for generating the transactions; it must be the loaded
            // configurations, not null.
            Configurations = configurations;
            Status = status;
            Run(model);
        }

        protected override void OnWork(object sender, DoWorkEventArgs e)
        {
            Model.Error = null;
            Status.State = Background.Configurations.Model.States.Updating;            
            using (new AppLogger.Buffered())
            {
                e.Result = Update();
                e.Cancel = IsCancelled;
            }
        }

        protected override void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Status.State = State(e);
        }

        bool Update()
        {
            var success = false;
            try
            {
                CheckCancel();
                using (var host = new WebClient())
                {
                    // Gives the base worker a callback that calls CancelAsync on this client, so
                    // both downloads can be interrupted.
                    Register(() => host.CancelAsync());

                    var rawConfigurations = Web.Configurations.Load(host);
                    // When the remote configurations match the loaded ones, nothing else is
                    // downloaded and the update still succeeds.
                    if (HasChanges(rawConfigurations))
                    {
                        CheckCancel();
                        Model.IsProlonged = true;
                        var rawTransactions = Web.Transactions.Load(host, rawConfigurations);

                        CheckCancel();
                        var transactions = Engine.Factory.Model.Update.Transactions.Generate(Configurations, rawTransactions, Cancellation.Token);
                        Execute(transactions, true);
                    }
                }
                success = true;
            }
            catch (Exception ex)
            {
                Model.Error = new Configuration.UpdateFailed(ex);
                Logger.Log(Model.Error);
                // The run is marked prolonged on failure as well, as it is when changes are found.
                Model.IsProlonged = true;
                success = false;
            }
            return success;
        }

        bool HasChanges(Configuration.Model.Raw.Configurations configurations)
        {
            // A null field throws here; Update catches it and records UpdateFailed, so the run
            // fails.
            if (Configurations == null)
                throw new Exception("[Configurations::Updating] The configurations wasn't load");
            return Configurations.IsDifferent(configurations);
        }

        /// <summary>
        /// Order matters: cancellation is checked first, then connection errors, then the result. A
        /// network failure is therefore reported as InternetError, not ErrorUpdate.
        /// </summary>
        protected Model.States State(RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
                return Background.Configurations.Model.States.ErrorUpdate;
            if (Model.IsInternetError)
                return Background.Configurations.Model.States.InternetError; 
            if (!IsSuccess(e.Result))
                return Background.Configurations.Model.States.ErrorUpdate;
            // Determined has the updated cache loaded again.
            return Background.Configurations.Model.States.Determined;
        }    
    }
}
