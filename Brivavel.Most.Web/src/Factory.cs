/*
 * Builds values other classes need: an upgrade descriptor from a downloaded setup entry, host
 * lookups for logging, and the default URL list that WGET probes. The current application is
 * fetched from the service locator on each access rather than kept.
 */
using Talritra;
using Talritra.Application;
using System.IO;
using System.Net;
using Model = Brivavel.Most.Web.Model;

namespace Brivavel.Most.Web
{
    public static class Factory
    {
        private static CurrentApplication _currentApp => ServiceLocator.GetService<CurrentApplication>();

        /// <summary>
        /// Version falls back to the configuration's version when the setup has none. The local
        /// path keeps only the file name of the setup URL; for example ".../pkg/app.zip" gives
        /// "app.zip" under upgrade storage.
        /// </summary>
        public static Talritra.Application.Model.Upgrade Generate(Model.Most.Setup setup, string defaultVersion)
        {
            return new Talritra.Application.Model.Upgrade
            {
                Version = string.IsNullOrEmpty(setup.Version) ? defaultVersion : setup.Version,
                Url = setup.Url,
                Size = setup.Size,
                Path = Brivavel.Most.Configuration.Storage.Raw.Storage.Upgrade.Combine(Path.GetFileName(setup.Url))
            };
        }

        public static IPHostEntry Resolve(string url)
        {
            // An invalid URL makes the Uri constructor throw, which Host.Log catches.
            var servicePoint = ServicePointManager.FindServicePoint(new System.Uri(url));

            return new IPHostEntry
            {
                HostName = servicePoint.Address.Host
            };
        }

        public static IPHostEntry Resolve(IPHostEntry host)
        {
            // Returns null for a null entry or an empty host name; otherwise the DNS lookup may
            // throw for an unknown host.
            if (!string.IsNullOrEmpty(host?.HostName))
            {
                return Dns.GetHostEntry(host.HostName);
            }

            return null;
        }

        public static class WGET
        {
            public static class Default
            {
                public static string[] Generate()
                {
                    // The configurations URL comes first and the upgrade URL second; both depend
                    // on Host state at the moment of the call.
                    return new string[]
                    {
                        Configurations.Url,
                        _currentApp.Upgrade.Url
                    };
                }
            }
        }
    }
}
