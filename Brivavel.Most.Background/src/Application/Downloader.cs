/*
 * Downloads the application upgrade as a background job. Run stores the status Model and hands the
 * progress model to the base Downloader. OnWork resets the error, marks the work prolonged and
 * Downloading, and runs Download. OnCompleted maps the outcome to a status state. Download clears
 * the upgrade storage, builds transactions for the current app's upgrade and executes them; any
 * exception is kept in Model.Error as DownloadFailed and yields false.
 */
using System;
using Talritra;
using System.ComponentModel;
using Configuration = Brivavel.Most.Configuration;
using Engine = Brivavel.Most.Engine;
using Exception = Talritra.Exception;
using Web = Brivavel.Most.Web;

namespace Brivavel.Most.Background.Application
{
    /// <summary>
    /// Отвечает за загрузку обновления приложения
    /// </summary>
    public class Downloader : Background.Downloader
    {
        protected Model Status;

        public Downloader() : base("Application.Downloader")
        {
        }

        public void Run(Model status, Background.Model model)
        {
            Status = status;
            Run(model);
        }

        protected override void OnWork(object sender, DoWorkEventArgs e)
        {
            // Cleared at the start of each run so an error from an earlier run is not reported
            // again.
            Model.Error = null;
            Model.IsProlonged = true;
            Status.State = Background.Application.Model.States.Downloading;
            using (new AppLogger.Buffered())
            {
                e.Result = Download();
                e.Cancel = IsCancelled;
            }
        }

        protected override void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Status.State = State(e);
        }

        bool Download()
        {
            var success = false;
            try
            {
                Logger.Log($"[Download upgrade]");
                // Cancellation is checked again before each step below, before storage is cleared
                // and before transactions are generated.
                CheckCancel();

                Configuration.Storage.Raw.Storage.Upgrade.Clear();

                CheckCancel();
                var transactions = Engine.Factory.Model.Upgrade.Transactions.Generate(_currentApp.Upgrade, Cancellation.Token);
                // The false flag differs from the configuration jobs, which pass true.
                Execute(transactions, false);

                success = true;
            }
            catch (System.Exception ex)
            {
                // The error keeps the upgrade URL for the log and stays on Model for State to
                // read.
                Model.Error = new Configuration.DownloadFailed(_currentApp.Upgrade.Url, ex);
                Logger.Log(Model.Error);
                success = false;
            }
            return success;
        }

        protected Model.States State(RunWorkerCompletedEventArgs e)
        {
            // A cancelled download ends as Done, not as ClientsError, the download's error.
            if (e.Cancelled)
                return Background.Application.Model.States.Done;
            if (Model.IsInternetError)
                return Background.Application.Model.States.InternetError; 
            if (!IsSuccess(e.Result))
                return Background.Application.Model.States.ClientsError;
            // Download runs the downloaded installer.
            return Background.Application.Model.States.Download;
        }
    }
}
