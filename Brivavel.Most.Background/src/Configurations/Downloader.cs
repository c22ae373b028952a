/*
 * Runs the configuration download as a background job and turns its outcome into a
 * Configurations.Model state. Run stores the status model and then starts the worker through the
 * base Downloader. OnWork marks the status Downloading and runs Download inside a buffered logger
 * scope. Download clears the raw cache, fetches configurations, downloads their transactions,
 * generates engine transactions and runs them through the base Execute, checking for cancellation
 * between steps. OnCompleted then maps the worker result to the final state.
 */
using System;
using System.ComponentModel;
using static Talritra.AppLogger;
using Brivavel.Most.Configuration;
using Brivavel.Most.Configuration.Storage.Raw;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Background;
using Brivavel.Most.Background.Configurations;

namespace Brivavel.Most.Background.Configurations
{
    public class Downloader : Background.Downloader
    {
        protected Model Status;

        public Downloader() :
            base( "Configurations.Downloader" )
        {
        }

        public void Run( Model status, Background.Model model )
        {
            this.Status = status;

            Run( model );
        }

        protected override void OnWork( object sender, DoWorkEventArgs e )
        {
            // Cleared first so State does not read a failure left over from an earlier run, since
            // IsInternetError is derived from Error.
            Model.Error = null;

            Status.State = Background.Configurations.Model.States.Downloading;

            using( new Buffered() )
            {
                e.Result = Download();
                // Set inside the scope so that a cancel noticed during Download reaches
                // OnCompleted as e.Cancelled.
                e.Cancel = IsCancelled;
            }
        }

        protected override void OnCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            Status.State = State( e );
        }

        private bool Download()
        {
            var isDownloaded = false;

            try
            {
                Talritra.Logger.Log( $"[Download configuration]" );
                // Clear
                CheckCancel();
                // The cache is emptied before anything is fetched, so a cancel at the next check
                // leaves it cleared.
                Configuration.Storage.Raw.Storage.Cache.Clear();

                // Download
                CheckCancel();
                Model.IsProlonged = true;

                // Wait rethrows a failure wrapped in an AggregateException, and the catch below
                // handles it like any other exception.
                Web.Configurations.DownloadAsync( Cancellation.Token ).Wait();

                // Deserialize
                var configurations = Configuration.Storage.Raw.Configurations.Deserialize();

                // Parse to transactions
                CheckCancel();
                var rawTransactions = Web.Transactions.DownloadAsync( configurations, Cancellation.Token ).Result;

                // Generate
                CheckCancel();
                var transactions = Engine.Factory.Model.Download.Transactions.Generate( rawTransactions, Cancellation.Token );

                // Execute
                Execute( transactions );

                isDownloaded = true;
            }
            catch( Exception e )
            {
                // Every failure, including CancelledByUser from CheckCancel, ends here and makes
                // Download return false. The cached host URL is recorded with the cause.
                Model.Error = new DownloadFailed( Web.Host.Cache.Url, e );
                Talritra.Logger.Log( Model.Error );
                Model.IsProlonged = true;
                isDownloaded = false;
            }

            return isDownloaded;
        }

        protected Background.Configurations.Model.States State( RunWorkerCompletedEventArgs e )
        {
            // A cancelled run reports ErrorDownload, since there is no separate cancelled state
            // here.
            if( e.Cancelled )
            {
                return Background.Configurations.Model.States.ErrorDownload;
            }

            // Checked before the result, so a connection failure recorded by Download reports
            // InternetError instead of ErrorDownload.
            if ( Model.IsInternetError )
            {
                return Background.Configurations.Model.States.InternetError;
            }

            if( !IsSuccess( e.Result ) )
            {
                return Background.Configurations.Model.States.ErrorDownload;
            }

            // Determined has the downloaded cache loaded again.
            return Background.Configurations.Model.States.Determined;
        }
    }
}
