using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using RawStorage = Brivavel.Most.Configuration.Storage.Raw.Storage;

namespace Brivavel.Most.Tests.Engine
{
    using Brivavel.Most.Engine.Model;

    /// <summary>
    /// A modification installed into a client folder from the host's stand-in, step by step as
    /// the installer runs them. The installer's worker and the model's change events need WPF,
    /// which Mono lacks, so the test calls the steps themselves.
    /// </summary>
    [Collection("Global state")]
    public class InstallTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        private readonly HostFolder host = new HostFolder();

        public InstallTests()
        {
            RawStorage.Path = Path.Combine(folder.Path, "data");
            Brivavel.Most.Web.Host.Initialize(host.Url, null, null);
        }

        public void Dispose()
        {
            host.Dispose();
            folder.Dispose();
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

        /// <summary>
        /// A client folder of version 1.0.0.0 with the game's settings file, a leftover in its
        /// mods folder, and the host's configuration downloaded as the configurations job does.
        /// </summary>
        private Client Client()
        {
            folder.Write("client/version.xml", "<version.xml><version>1.0.0.0</version><realm>RU</realm></version.xml>");
            folder.Write("client/res/gui/settings.xml", "<root><hud crosshair=\"default\" /></root>");
            folder.Write("client/mods/1.0.0.0/old.txt", "old");
            Brivavel.Most.Web.Configurations.DownloadAsync(CancellationToken.None).Wait();
            var raw = Brivavel.Most.Web.Transactions.DownloadAsync(Brivavel.Most.Configuration.Storage.Raw.Configurations.Deserialize(), CancellationToken.None).Result;
            Execute(Brivavel.Most.Engine.Factory.Model.Download.Transactions.Generate(raw, CancellationToken.None));

            var client = new Client(Talritra.Brivavel.Add(Path.Combine(folder.Path, "client")));
            client.Configuration = Brivavel.Most.Configuration.Storage.Configurations.Deserialize().Values.Single();
            var selected = Brivavel.Most.Modification.Factory.Model.Modifications.Generate();
            selected.Add(new Brivavel.Most.Modification.Model.Modification
            {
                Name = "hud",
                Enabled = true,
                Package = Brivavel.Most.Engine.Factory.Model.Modifications.Files.Generate(client.Configuration.Path(client.Realm, "hud"), client.Transactions),
                Patch = Brivavel.Most.Engine.Factory.Model.Modifications.File.Generate(client.Configuration.Patch(client.Realm, "hud"), client.Transactions)
            });
            client.Modifications = new Modifications();
            // The setter would raise the change event through WPF's dispatcher.
            typeof(Modifications).GetField("selected", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client.Modifications, selected);
            return client;
        }

        /// <summary>
        /// The installer's steps: clean the mods folders, plan, run the plan, write the client's
        /// modifications file.
        /// </summary>
        private static void Install(Client client)
        {
            Brivavel.Most.Engine.Storage.Modifications.CleanUpFolder(client, true);
            Execute(Brivavel.Most.Engine.Factory.Model.Install.Transactions.Generate(client, CancellationToken.None));
            Brivavel.Most.Engine.Factory.Model.Modifications.Actual.Generate(client.Modifications.Selected, client.Extensions.PathResMods, client.Extensions.PathMods);
        }

        [Fact]
        public void ModificationIsDownloadedUnpackedPatchedAndRecorded()
        {
            Client client = Client();

            Install(client);

            string mods = Path.Combine(folder.Path, "client", "mods", "1.0.0.0");
            string resMods = Path.Combine(folder.Path, "client", "res_mods", "1.0.0.0");
            Assert.True(File.Exists(RawStorage.Cache.Combine("1.0.0.0", "hud.zip")));
            Assert.False(File.Exists(Path.Combine(mods, "old.txt")));
            Assert.Equal("<crosshair>simple</crosshair>", File.ReadAllText(Path.Combine(mods, "hud", "crosshair.xml")).Trim());
            Assert.Contains("crosshair=\"simple\"", File.ReadAllText(Path.Combine(resMods, "gui", "settings.xml")));
            Assert.Contains("default", File.ReadAllText(Path.Combine(folder.Path, "client", "res", "gui", "settings.xml")));
            Assert.Equal("crosshair=simple", File.ReadAllText(Path.Combine(mods, "hud.cfg")).Trim());
            var recorded = Brivavel.Most.Modification.Storage.Modifications.Deserialize(resMods, mods);
            Assert.Equal("hud", Assert.Single(recorded).Name);
            Assert.Contains("hud/crosshair.xml", recorded.Files.ModsExpected.Keys);
        }

        [Fact]
        public void CopyOverALongerFileLeavesOnlyTheCopy()
        {
            string from = folder.Write("from.cfg", "new");
            string to = folder.Write("to.cfg", "old and longer");

            Brivavel.Most.Engine.Factory.Model.Transaction.Copy.Generate(from, to, 0, 3, null, CancellationToken.None).Execute().Wait();

            Assert.Equal("new", File.ReadAllText(to));
        }

        [Fact]
        public void ArchiveTheHostLacksFailsTheInstallAndLeavesNothingInTheCache()
        {
            Client client = Client();
            host.Missing = "hud.zip";

            var error = Assert.Throws<AggregateException>(() => Install(client));

            var cannotLoad = Assert.IsType<Brivavel.Most.Engine.CannotLoadFile>(error.InnerException);
            Assert.IsType<System.Net.WebException>(cannotLoad.InnerException);
            Assert.Empty(Directory.GetFiles(RawStorage.Cache.Combine("1.0.0.0"), "hud.zip*"));
            Assert.False(File.Exists(Path.Combine(folder.Path, "client", "res_mods", "1.0.0.0", "Brivavel.Most.Modifications.config")));
        }
    }
}
