/*
 * Restores client changes as a background job and always ends in Repaired. Run stores the status
 * Model and the clients, then starts the worker. OnWork marks Repairing and returns Repair's
 * state, and OnCompleted copies it to the Model. Failures in the engine repair are only logged, so
 * the update chain that follows still runs.
 */
using Engine = Brivavel.Most.Engine;
using Talritra;
using Exception = System.Exception;
using System;
using System.ComponentModel;

namespace Brivavel.Most.Background.Application
{
    /// <summary>
    /// Отвечает за восстановление изменений в клиенте, производимых другими функциями
    /// </summary>
    public class Repairer : Talritra.Application.Background.Worker
    {
        protected Model Status;
        protected Engine.Model.Clients Clients;

        public Repairer() : base("Application.Repairer")
        {
        }

        public void Run(Model status, Engine.Model.Clients clients)
        {
            Status = status;
            // Clients must be set before Run, since Repair passes this field to the engine on the
            // worker.
            Clients = clients;
            Run();
        }

        protected override void OnWork(object sender, DoWorkEventArgs e)
        {
            Status.State = Model.States.Repairing;
            using (new AppLogger.Buffered())
            {
                e.Result = Repair();
                e.Cancel = IsCancelled;
            }
        }

        protected override void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                    Status.State = Model.States.Repaired;
                else
                    Status.State = (Model.States)e.Result;

                // Drops the clients reference once the result is stored; this line is not reached
                // if the cast above throws.
                Clients = null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                // Даже если не удалось восстановить состояние клиента
                // цепочка поиска обновления все равно последует
                Status.State = Model.States.Repaired;
            }
        }

        Model.States Repair()
        {
            var state = Model.States.Repaired;
            try
            {
                // Errors are logged and swallowed, so state stays Repaired either way.
                Engine.Factory.Model.Clients.Repair(Clients);
            }
            catch (System.Exception ex)
            {
                Logger.Log(ex);
            }
            return state;
        }
    }
}
