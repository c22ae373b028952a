/*
 * Runs a background check for an application upgrade and reports the outcome as a Model state. Run
 * stores the shared Model and starts the worker. OnWork marks it Checking and calls Check, and the
 * state Check returns becomes the worker's result. OnCompleted writes that result back to the
 * Model, or Done when the run was cancelled. Check loads the host data, clears old upgrade files,
 * then picks Unavailable, Setup, Invitation or Done, and maps failures to InternetError or
 * UpdateError.
 */
using Talritra;
using System;
using System.ComponentModel;
using System.ServiceProcess;
using Web = Brivavel.Most.Web;
using Configuration = Brivavel.Most.Configuration;
using System.Net;

namespace Brivavel.Most.Background.Application
{
    public class Checker : Talritra.Application.Background.Worker
    {
        protected Model Status;

        public Checker() : base("Application.Checker")
        {
        }

        public void Run(Model status)
        {
            // Status must be set before Run starts the worker, since OnWork and OnCompleted both
            // write to it.
            Status = status;
            Run();
        }

        protected override void OnWork(object sender, DoWorkEventArgs e)
        {
            Status.State = Model.States.Checking;
            using (new AppLogger.Buffered())
            {
                // Check catches its own exceptions, so the result is a boxed States value that
                // OnCompleted casts back.
                e.Result = Check();
                e.Cancel = IsCancelled;
            }
        }

        protected override void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                    Status.State = Model.States.Done;
                else
                    Status.State = (Model.States)e.Result;
            }
            catch (System.Exception ex)
            {
                Logger.Log(ex);
                Status.State = Model.States.UpdateError;
            }
        }

        Model.States Check()
        {
            // Done stays the answer when the host loads, the app is available and no upgrade is
            // required.
            var state = Model.States.Done;
            try
            {
                using (var host = new WebClient())
                {
                    // Passes the base worker a callback that calls CancelAsync on this client, so
                    // cancelling can interrupt the host load.
                    Register(() => host.CancelAsync());
                    Web.Host.Load(host);
                }

                // Всегда удаляем старые файлы
                Configuration.Storage.Raw.Storage.Upgrade.Clear();

                // Unavailable takes priority over an upgrade. A required upgrade goes straight to
                // Setup, the download, once WasInvitaion is set; otherwise it yields Invitation.
                if (!_currentApp.Available)
                    state = Model.States.Unavailable;
                else if (_currentApp.Upgrade.IsRequired)
                    state = Status.WasInvitaion ? Model.States.Setup : Model.States.Invitation;

                if (Talritra.GameCenter.Login.IsRequired())
                {
                    Logger.Log("GameCenter Login IsRequired");
                    // The catch just below only logs this, so the state already chosen above, for
                    // example Invitation, is still returned.
                    throw new GameCenterIsNotAvailable();
                }
            }
            catch (GameCenterIsNotAvailable)
            {
                Logger.Log($"{Name} GameCenterIsNotAvailable");
            }
            catch (System.Exception ex)
            {
                Logger.Log(ex);

                // A connection failure becomes InternetError; any other failure, including one
                // from Clear, becomes UpdateError.
                if (Talritra.Exception.Reason.Web.IsConnectionException(ex))
                    state = Model.States.InternetError;
                else
                    state = Model.States.UpdateError;
            }
            return state;
        }
    }
}
