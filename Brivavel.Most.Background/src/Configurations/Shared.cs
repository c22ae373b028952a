/*
 * Copies shared files into the client as a background job. Run clears the progress model and
 * starts the worker. OnWork marks Sharing and runs Check, which reads the raw transactions stored
 * as Shared, drops those for technical files, turns the rest into engine transactions and executes
 * them. OnCompleted maps the outcome to Done, ErrorShared or InternetError.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Talritra;
using Exception = System.Exception;
using Engine = Brivavel.Most.Engine;
using Configuration = Brivavel.Most.Configuration;

namespace Brivavel.Most.Background.Configurations
{
    public class Shared : Background.Downloader
    {
        protected Model Status;

        public Shared() : base("Configurations.Shared")
        {
           
        }

        public void Run(Model status, Background.Model model)
        {
            Status = status;
            // Unlike Updater, this job clears the progress model before every run.
            model.Clear();
            Run(model);
        }

        protected override void OnWork(object sender, DoWorkEventArgs e)
        {
            Status.State = Background.Configurations.Model.States.Sharing;
            using (new AppLogger.Buffered())
            {
                e.Result = Check();
                e.Cancel = IsCancelled;
            }
        }

        bool Check()
        {
            var success = false;
            try
            {
                CheckCancel();

                var rawTransactions = Configuration.Storage.Raw.Transactions.Deserialize("Shared");

                // Удалять настроечные во время проверки установленных файлов нельзя
                rawTransactions = RemoveTechnicalFiles(rawTransactions);

                // Having nothing to share, including a null list from the filter, still counts as
                // success.
                if (rawTransactions != null && rawTransactions.Count > 0)
                {
                    var transactions = Engine.Factory.Model.Shared.Transactions.Generate(rawTransactions, Cancellation.Token);
                    CheckCancel();

                    // Если на клиенте пусто, значит подсаживать файлы не нужно
                    if (transactions.Count > 0)
                    {
                        // The run is marked prolonged only when there is work to execute; the
                        // error path below marks it too.
                        Model.IsProlonged = true;
                        Execute(transactions, true);
                    }
                }

                success = true;
            }
            catch (Exception ex)
            {
                Model.Error = new Configuration.SharedFailed(ex);
                Logger.Log(Model.Error);
                Model.IsProlonged = true;
                success = false;
            }
            return success;
        }

        protected override void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Status.State = State(e);
        }

        protected Model.States State(RunWorkerCompletedEventArgs e)
        {
            // Unlike the application Downloader, a cancelled share ends as ErrorShared rather than
            // Done.
            if (e.Cancelled)
                return Background.Configurations.Model.States.ErrorShared;
            if (Model.IsInternetError)
                return Background.Configurations.Model.States.InternetError;
            if (!IsSuccess(e.Result))
                return Background.Configurations.Model.States.ErrorShared;
            // Sharing is the last step of the configurations.
            return Background.Configurations.Model.States.Done;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it builds a new list with the same Version and
        /// From that holds only transactions whose Path is not a technical file. For example, three
        /// transactions with one technical path leave two.
        /// </summary>
        private Configuration.Model.Raw.Transactions RemoveTechnicalFiles(Configuration.Model.Raw.Transactions rawTransactions)
        {
            Configuration.Model.Raw.Transactions shared = null;

            if (rawTransactions != null)
            {
                var technical = Configuration.Storage.Raw.Storage.Cache.File.TechnicalFiles;

                shared = new Configuration.Model.Raw.Transactions()
                {
                    Version = rawTransactions.Version,
                    From = rawTransactions.From
                };

                foreach (var transaction in rawTransactions)
                    if (!technical.Contains(transaction.Path))
                        shared.Add(transaction);
            }

            return shared;
        }
    }
}
