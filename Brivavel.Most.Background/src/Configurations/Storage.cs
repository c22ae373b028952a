/*
 * Static entry point with one Loader, Downloader, Updater and Shared job; each method starts its
 * job with the caller's status and progress models.
 */
using Configuration = Brivavel.Most.Configuration;

namespace Brivavel.Most.Background.Configurations
{
    public static class Storage
    {
        /// <summary>
        /// Null until a load completes with data. Loader.Run resets it to null, so it is also null
        /// while a load runs and after a failed one.
        /// </summary>
        public static Configuration.Model.Configurations Model => loader.Data;
        
        public static void Load(Model status)
        {
            loader.Run(status);
        }

        public static void Download(Model status, Background.Model downloadProgress)
        {
            downloader.Run(status, downloadProgress);
        }

        /// <summary>
        /// The configurations must already be loaded; the updater fails with ErrorUpdate when they
        /// are null.
        /// </summary>
        public static void Update(Configuration.Model.Configurations configurations, Model status, Background.Model downloadProgress)
        {
            updater.Run(configurations, status, downloadProgress);
        }

        public static void Share(Model status, Background.Model downloadProgress)
        {
            shared.Run(status, downloadProgress);
        }

        static Loader loader = new Loader();
        static Downloader downloader = new Downloader();
        static Updater updater = new Updater();
        static Shared shared = new Shared();
    }
}
