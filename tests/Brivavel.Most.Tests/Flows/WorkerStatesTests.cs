/*
 * Maps completed runs of the self-update and the three configuration jobs to the states they end
 * in. Each nested class subclasses one job, gives it a new Model holding the error to report, and
 * calls the job's State with the completion arguments. The tests then vary success, the kind of
 * error and cancellation.
 */
using System;
using System.ComponentModel;
using System.Net;
using Xunit;
using ApplicationStates = Brivavel.Most.Background.Application.Model.States;
using ConfigurationsStates = Brivavel.Most.Background.Configurations.Model.States;

namespace Brivavel.Most.Tests.Flows
{
    /// <summary>
    /// The state each background job ends in, which the screens' state processors act on: the
    /// self-update runs the installer on Download, the configurations reload on Determined and
    /// end on Done. The jobs set their state through WPF's dispatcher, which Mono lacks, so the
    /// tests ask each job for the state it would set from its completed run.
    /// </summary>
    public class WorkerStatesTests
    {
        /// <summary>
        /// A connection failure, which the jobs report as InternetError rather than as their own
        /// error state.
        /// </summary>
        private static readonly Exception NoConnection = new WebException("no connection", WebExceptionStatus.ConnectFailure);

        /// <summary>
        /// The arguments carry the result, no error and no cancellation; the error a job sees comes
        /// from its Model.
        /// </summary>
        private static RunWorkerCompletedEventArgs Run(bool success) => new RunWorkerCompletedEventArgs(success, null, false);

        private class Upgrade : Brivavel.Most.Background.Application.Downloader
        {
            /// <summary>
            /// Model is replaced before State reads it, so each call starts from a model holding
            /// only the given error.
            /// </summary>
            public ApplicationStates End(RunWorkerCompletedEventArgs e, Exception error = null)
            {
                Model = new Brivavel.Most.Background.Model { Error = error };
                return State(e);
            }
        }

        private class Download : Brivavel.Most.Background.Configurations.Downloader
        {
            public ConfigurationsStates End(RunWorkerCompletedEventArgs e, Exception error = null)
            {
                Model = new Brivavel.Most.Background.Model { Error = error };
                return State(e);
            }
        }

        private class Update : Brivavel.Most.Background.Configurations.Updater
        {
            public ConfigurationsStates End(RunWorkerCompletedEventArgs e, Exception error = null)
            {
                Model = new Brivavel.Most.Background.Model { Error = error };
                return State(e);
            }
        }

        private class Share : Brivavel.Most.Background.Configurations.Shared
        {
            public ConfigurationsStates End(RunWorkerCompletedEventArgs e, Exception error = null)
            {
                Model = new Brivavel.Most.Background.Model { Error = error };
                return State(e);
            }
        }

        [Fact]
        public void UpgradeDownloadEndsInDownloadThatRunsTheInstallerAndCancelGoesOnAsDone()
        {
            var upgrade = new Upgrade();

            Assert.Equal(ApplicationStates.Download, upgrade.End(Run(true)));
            // An error that is not a connection failure ends the self-update in ClientsError.
            Assert.Equal(ApplicationStates.ClientsError, upgrade.End(Run(false), new InvalidOperationException()));
            Assert.Equal(ApplicationStates.InternetError, upgrade.End(Run(false), NoConnection));
            // A cancelled self-update goes on as Done.
            Assert.Equal(ApplicationStates.Done, upgrade.End(new RunWorkerCompletedEventArgs(null, null, true)));
        }

        [Fact]
        public void ConfigurationsDownloadAndUpdateReloadAndTheShareEndsTheFlow()
        {
            Assert.Equal(ConfigurationsStates.Determined, new Download().End(Run(true)));
            Assert.Equal(ConfigurationsStates.Determined, new Update().End(Run(true)));
            Assert.Equal(ConfigurationsStates.Done, new Share().End(Run(true)));

            // A failed download ends in its own ErrorDownload state, while the update below fails
            // on the connection and ends in InternetError.
            Assert.Equal(ConfigurationsStates.ErrorDownload, new Download().End(Run(false), new InvalidOperationException()));
            Assert.Equal(ConfigurationsStates.InternetError, new Update().End(Run(false), NoConnection));
            // Unlike the self-update, a cancelled share ends in ErrorShared.
            Assert.Equal(ConfigurationsStates.ErrorShared, new Share().End(new RunWorkerCompletedEventArgs(null, null, true)));
        }
    }
}
