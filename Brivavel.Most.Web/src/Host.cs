/*
 * Holds the static state that decides where files are fetched from: a root URL with a preferred
 * version, and a cache URL that every Combine overload puts in front of relative paths. Initialize
 * either sets the cache URL directly or records the root. Load downloads the root XML only while
 * no cache URL is set. Apply then picks a configuration and copies its cache URL, availability and
 * upgrade setup into the current application. Changes to the cache URL and the setup are logged
 * with resolved host names.
 */
using Brivavel.Most.Configuration.Storage.Raw;
using Brivavel.Most.Web.Model;
using Talritra;
using Talritra.Application;
using Talritra.Application.Model;
using System;
using Exception = System.Exception;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;

namespace Brivavel.Most.Web
{
    public static class Host
    {
        private static CurrentApplication _currentApp => ServiceLocator.GetService<CurrentApplication>();

        public static void Initialize(string cacheUrl, string rootUrl, string preferredVersion)
        {
            // A given cache URL wins: the root URL and preferred version are left untouched, so
            // Load later does nothing.
            if (!string.IsNullOrEmpty(cacheUrl))
            {
                Cache.Url = cacheUrl;

                return;
            }

            Root.PreferredVersion = preferredVersion;
            Root.Url = rootUrl;
        }

        public static void Load(WebClient host)
        {
            // Once a non-empty cache URL is set, by Initialize or by an earlier Apply, the root is
            // not downloaded again.
            if (string.IsNullOrEmpty(Cache.Url))
            {
                Apply(Root.Load(host));
            }
        }

        public static Talritra.Application.Model.Upgrade Setup
        {
            get => _currentApp.Upgrade;
            set
            {
                // Applies the value to the application's existing upgrade object rather than
                // assigning a new one, then logs the host it points to.
                _currentApp.Upgrade.Apply(value);

                Log("Setup", value.Url);
            }
        }

        /// <summary>
        /// Every overload prefixes the current cache URL, so results change after Apply sets a new
        /// one.
        /// </summary>
        public static string Combine(string path1) => Talritra.Factory.Path.Combine(Cache.Url, path1);
        public static string Combine(string path1, string path2) => Talritra.Factory.Path.Combine(Cache.Url, path1, path2);
        public static string Combine(string path1, string path2, string path3) => Talritra.Factory.Path.Combine(Cache.Url, path1, path2, path3);
        public static string Combine(string path1, string path2, string path3, string path4) => Talritra.Factory.Path.Combine(Cache.Url, path1, path2, path3, path4);
        public static string Combine(string path1, string path2, string path3, string path4, string path5) => Talritra.Factory.Path.Combine(Cache.Url, path1, path2, path3, path4, path5);
        public static string Combine(string path1, string path2, string path3, string path4, string path5, string path6) => Talritra.Factory.Path.Combine(Cache.Url, path1, path2, path3, path4, path5, path6);
        public static string Combine(string path1, string path2, string path3, string path4, string path5, string path6, string path7) => Talritra.Factory.Path.Combine(Cache.Url, path1, path2, path3, path4, path5, path6, path7);

        public static void Apply(Model.Most model)
        {
            // Cache.Url is set before Setup, so the cache URL is in place before anything
            // downstream calls Combine, and each change is logged on its own.
            var configuration = Select(model, Root.PreferredVersion);

            Cache.Url = configuration.Cache.Url;

            _currentApp.Available = configuration.IsAvailable;

            Setup = Factory.Generate(configuration.Setup, configuration.Version);
        }

        /// <summary>
        /// выбирает конфигурацию по предпочтительной версии и логирует её
        /// </summary>
        public static Model.Most.Configuration Select(Model.Most model, string preferredVersion)
        {
            // The indexer falls back to the first configuration when the preferred version is
            // empty or absent. For example, preferring "2.0" with only "1.0" and "1.5" listed
            // gives "1.0".
            var configuration = model[preferredVersion];

            var count = model?.Configurations?.Count;

            // count is a nullable int, and comparing null with 0 is false, so a null model or list
            // takes the shorter message.
            if (count > 0)
            {
                Logger.Log($"Version: '{configuration?.Version}' (Total: {count})");
            }
            else
            {
                Logger.Log($"Version: '{configuration?.Version}'");
            }

            return configuration;
        }

        public static void Log(string title, string url)
        {
            IPHostEntry host;
            IPHostEntry mirrorHost;

            // Lookup failures are logged and both hosts set to null, so logging never interrupts
            // the caller; the null-conditional operators then print empty values.
            try
            {
                host = Factory.Resolve(url);
                // The first entry carries only a host name from the service point; the second is a
                // DNS lookup of that name, whose first address gets printed.
                mirrorHost = Factory.Resolve(host);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);

                mirrorHost = null;
                host = null;
            }

            Logger.Log($"{title}: '{url}'");
            Logger.Log($"Host:'{host?.HostName}' Mirror:'{mirrorHost?.HostName}' ({Address.ToString(mirrorHost?.AddressList)})");
        }

        /// <summary>
        /// A single serializer for the root XML, created once and shared by Root.Load.
        /// </summary>
        public static XmlSerializer Serializer = new XmlSerializer(typeof(Model.Most));

        public static class Root
        {
            public static string PreferredVersion { get; set; } = string.Empty;

            public static string Url { get; set; } = string.Empty;

            public static Model.Most Load(WebClient host)
            {
                Model.Most model = null;

                byte[] content = null;

                try
                {
                    Log();

                    content = host.DownloadData(Url);

                    using (Stream stream = new MemoryStream(content))
                    {
                        model = (Model.Most)Serializer.Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    // content is still null if DownloadData threw; otherwise it holds the bytes
                    // that failed to deserialize.
                    Logger.Log(content, host.Encoding);

                    throw new CannotDownloadFile(Url, ex);
                }

                return model;
            }

            public static void Log()
            {
                if (string.IsNullOrEmpty(PreferredVersion))
                {
                    Logger.Log($"Load '{Url}'");
                }
                else
                {
                    Logger.Log($"Load '{Url}' Preferred version: '{PreferredVersion}'");
                }
            }
        }

        public static class Cache
        {
            private static string url = string.Empty;

            public static string Url
            {
                get => url;
                set
                {
                    // Assigning the same value again does nothing. A new value triggers Log, which
                    // performs DNS lookups.
                    if (url != value)
                    {
                        url = value;

                        Log("Cache", value);
                    }
                }
            }
        }

        public static class Address
        {
            public static string ToString(IPAddress[] addresses)
            {
                // Returns null for a missing or empty array; otherwise only the first address is
                // shown.
                if (addresses == null || addresses.Length == 0)
                {
                    return null;
                }

                return addresses[0].ToString();
            }
        }

        public static class Addresses
        {
            public static string ToString(IPAddress[] addresses)
            {
                if (addresses == null || addresses.Length == 0)
                {
                    return null;
                }

                // Each address is bracketed; for example, two addresses give "[a][b]".
                return "[" + Join(addresses) + "]";
            }

            private static string Join(IPAddress[] addresses) => string.Join("][", addresses.Select(address => address.ToString()));
        }
    }
}
