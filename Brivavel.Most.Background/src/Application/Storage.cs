/*
 * Static entry point that holds a single Repairer, Checker and Downloader and starts one of them
 * for each call, so repeated calls reuse the same worker instance and its stored status.
 */
namespace Brivavel.Most.Background.Application
{
    public static class Storage
    {
        public static void Repair(Model status, Engine.Model.Clients clients)
        {
            repairer.Run(status, clients);
        }

        public static void Check(Model status)
        {
            checker.Run(status);
        }

        public static void Download(Model status, Background.Model downloadProgress)
        {
            downloader.Run(status, downloadProgress);
        }

        static Repairer repairer = new Repairer();
        static Checker checker = new Checker();
        static Downloader downloader = new Downloader();
    }
}
