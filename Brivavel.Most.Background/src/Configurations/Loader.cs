using System;
using System.ComponentModel;
using Talritra;
using Exception = System.Exception;
using Configuration = Brivavel.Most.Configuration;
using Web = Brivavel.Most.Web;

namespace Brivavel.Most.Background.Configurations
{
    /// <summary>
    /// Background job that reads the cached mod configurations from local storage and moves the
    /// state from Loading to Actual or Corrupted.
    /// </summary>
    public class Loader : Talritra.Application.Background.Worker
    {
        public Configuration.Model.Configurations Data;
        protected Model Status;

        public Loader() : base("Configurations.Loader")
        {
        }

        public void Run(Model status)
        {
            // Cleared before each run so that a failed load leaves Data null instead of keeping
            // the previous result.
            Data = null;
            Status = status;
            Run();
        }

        protected override void OnWork(object sender, DoWorkEventArgs e)
        {
            Status.State = Model.States.Loading;
            using (new AppLogger.Buffered())
            {
                e.Result = Load();
                // Cancel comes from the worker's own flag after Load returns, so OnCompleted sees
                // Cancelled even when a result was produced.
                e.Cancel = IsCancelled;
            }
        }

        protected override void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                Data = e.Result as Configuration.Model.Configurations;
                // Actual only when the run was not cancelled and a result came back; Load returns
                // null on any failure, and a cache that cannot be read counts as corrupted.
                Status.State = !e.Cancelled && Data != null
                    ? Model.States.Actual
                    : Model.States.Corrupted;
            }
            catch (Exception ex)
            {
                Logger.Log(new Configuration.ApplyFailed(Web.Host.Cache.Url, ex));
                Status.State = Model.States.Corrupted;
            }
        }

        Configuration.Model.Configurations Load()
        {
            Configuration.Model.Configurations configurations = null;
            try
            {
                // A locked cache is handled like any other load failure: it is logged and the
                // result is null.
                if (Configuration.Storage.Raw.Storage.Cache.Locker.IsLocked)
                    throw new Configuration.CacheIsLocked();

                configurations = Configuration.Storage.Configurations.Deserialize();
            }
            catch (Exception ex)
            {
                Logger.Log(new Configuration.LoadFailed(ex));
                configurations = null;
            }
            return configurations;
        }
    }
}
