using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Provider = Brivavel.Most.DarkFlat.MainWindow.Services.ModUpdateDataProvider.ModUpdateDataProvider;
using ProviderLogger = Brivavel.Most.DarkFlat.MainWindow.Services.ModUpdateDataProvider.ModUpdateDataProviderLogger;
using RawStorage = Brivavel.Most.Configuration.Storage.Raw.Storage;
using RawTransactions = Brivavel.Most.Configuration.Model.Raw.Transactions;

namespace Brivavel.Most.Tests.AutoUpdate
{
    using Brivavel.Most.Engine.Model;

    /// <summary>
    /// The automatic update of the modifications, as a timer tick or the tray's manual check runs
    /// it, against a host served on 127.0.0.1. The provider's public check reads the main window's
    /// views, its install step runs on WPF's dispatcher and the tray service it is built with names
    /// a WPF window, none of which Mono has: the test builds the provider without its constructor,
    /// runs its check for each local version, and runs the plan of newer files as the
    /// configuration updater does.
    /// </summary>
    [Collection("Global state")]
    public class ModUpdateTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        private readonly VersionHost host = new VersionHost();
        private readonly Provider provider = (Provider)FormatterServices.GetUninitializedObject(typeof(Provider));

        public ModUpdateTests()
        {
            RawStorage.Path = Path.Combine(folder.Path, "data");
            Brivavel.Most.Web.Host.Initialize(host.Url, null, null);
            typeof(Provider).GetField("_logger", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(provider, new ProviderLogger());
        }

        public void Dispose()
        {
            host.Dispose();
            folder.Dispose();
        }

        private T Call<T>(string name, params object[] arguments)
        {
            return (T)typeof(Provider).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(provider, arguments);
        }

        /// <summary>
        /// Downloads first, all at once, then the other steps in order, as the background
        /// downloader runs a plan.
        /// </summary>
        private static void Execute(Transactions transactions)
        {
            Task.WaitAll(transactions.OfType<Load>().Select(transaction => transaction.Execute()).ToArray());
            foreach (Transaction transaction in transactions.Where(transaction => !(transaction is Load)))
            {
                transaction.Execute().Wait();
            }
        }

        [Fact]
        public void OnlyTheLocalVersionOlderThanTheHostsIsFoundAndItsNewFilesFetched()
        {
            // The cache is filled while the host lists four of version 1.0.0.0's seven files, then
            // the host publishes the others, among them the required additions/hud.cfg.
            host.Listed["1.0.0.0"] = 4;
            host.Listed["1.1.0.0"] = 7;
            Brivavel.Most.Web.Configurations.DownloadAsync(CancellationToken.None).Wait();
            var cached = Brivavel.Most.Web.Transactions.DownloadAsync(Brivavel.Most.Configuration.Storage.Raw.Configurations.Deserialize(), CancellationToken.None).Result;
            Execute(Brivavel.Most.Engine.Factory.Model.Download.Transactions.Generate(cached, CancellationToken.None));
            host.Listed["1.0.0.0"] = 7;
            string addition = RawStorage.Cache.Combine("1.0.0.0", "additions/hud.cfg");
            Assert.False(File.Exists(addition));

            var found = new Dictionary<string, List<RawTransactions>>();
            foreach (string version in Call<List<string>>("FindAllLocalVersions"))
            {
                found[version] = Call<Task<List<RawTransactions>>>("CheckIntraVersionUpdatesAsync", version, CancellationToken.None).Result;
            }

            Assert.Equal(new[] { "1.0.0.0", "1.1.0.0" }, found.Keys);
            RawTransactions older = Assert.Single(found["1.0.0.0"]);
            Assert.Equal("1.0.0.0", older.Version);
            Assert.Equal(7, older.Count);
            Assert.Null(found["1.1.0.0"]);

            // The install step plans from every list found, as the provider gathers them.
            var updates = found.Values.Where(list => list != null).SelectMany(list => list).ToList();
            var plan = Brivavel.Most.Engine.Factory.Model.Update.Transactions.Generate(Brivavel.Most.Configuration.Storage.Configurations.Deserialize(), updates, CancellationToken.None);
            Execute(plan);

            Assert.DoesNotContain(plan, transaction => transaction.Path.Contains("1.1.0.0"));
            Assert.Equal("crosshair=simple", File.ReadAllText(addition).Trim());
            Assert.Equal(7, Brivavel.Most.Configuration.Storage.Configurations.Deserialize()["1.0.0.0"].Transactions.Count);
        }

        /// <summary>
        /// Serves the host's stand-in version (stubs/host/1.0.0.0) under each version named in
        /// Listed, its list of transactions cut to the number given there.
        /// </summary>
        private sealed class VersionHost : IDisposable
        {
            private static readonly Encoding Bytes = Encoding.GetEncoding(28591);
            private readonly HttpListener listener = new HttpListener();
            private readonly string root;

            public VersionHost([CallerFilePath] string source = null)
            {
                root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "..", "stubs", "host", "1.0.0.0"));
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
                probe.Stop();
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                Task.Run(Serve);
            }

            public string Url { get; }

            public Dictionary<string, int> Listed { get; } = new Dictionary<string, int>();

            public void Dispose()
            {
                listener.Close();
            }

            private byte[] Content(string path)
            {
                if (path == "/.Configurations")
                {
                    return Bytes.GetBytes("<Configurations>" + string.Concat(Listed.Select(version =>
                        $"<Configuration Version=\"{version.Key}\" Transactions=\"{version.Value}\"><Releases><Release Realm=\"RU\">2024-01-01T00:00:00Z</Release></Releases></Configuration>")) + "</Configurations>");
                }
                string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
                string file = Path.Combine(root, parts.Last());
                if (parts.Length < 2 || !Listed.TryGetValue(parts[0], out int count) || !File.Exists(file))
                {
                    return null;
                }
                string text = Bytes.GetString(File.ReadAllBytes(file));
                if (!file.EndsWith(".zip"))
                {
                    text = Regex.Replace(text.Replace("1.0.0.0", parts[0]), "\\s*<Load [^>]*Id=\"(\\d+)\".*?</Load>", load => int.Parse(load.Groups[1].Value) <= count ? load.Value : "");
                }
                return Bytes.GetBytes(text);
            }

            private async Task Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    byte[] content = Content(context.Request.Url.AbsolutePath);
                    if (content != null)
                    {
                        context.Response.OutputStream.Write(content, 0, content.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            }
        }
    }
}
