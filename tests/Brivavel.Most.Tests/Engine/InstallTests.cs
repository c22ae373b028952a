using System;
using System.IO;
using System.Threading;
using Xunit;
using RawStorage = Brivavel.Most.Configuration.Storage.Raw.Storage;

namespace Brivavel.Most.Tests.Engine
{
    using Brivavel.Most.Engine.Model;

    /// <summary>
    /// A modification installed into a client folder from the host's stand-in, step by step as
    /// the installer runs them.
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

        [Fact]
        public void ModificationIsDownloadedUnpackedPatchedAndRecorded()
        {
            // A leftover file in the mods version folder, which the installer's clean-up step has
            // to delete.
            folder.Write("client/mods/1.0.0.0/old.txt", "old");
            Client client = HostClient.Create(folder);

            HostClient.Install(client);

            string mods = Path.Combine(folder.Path, "client", "mods", "1.0.0.0");
            string resMods = Path.Combine(folder.Path, "client", "res_mods", "1.0.0.0");
            Assert.True(File.Exists(RawStorage.Cache.Combine("1.0.0.0", "hud.zip")));
            Assert.False(File.Exists(Path.Combine(mods, "old.txt")));
            Assert.Equal("<crosshair>simple</crosshair>", File.ReadAllText(Path.Combine(mods, "hud", "crosshair.xml")).Trim());
            // The patched copy of the settings file goes to res_mods, while the game's own copy
            // under res keeps its default.
            Assert.Contains("crosshair=\"simple\"", File.ReadAllText(Path.Combine(resMods, "gui", "settings.xml")));
            Assert.Contains("default", File.ReadAllText(Path.Combine(folder.Path, "client", "res", "gui", "settings.xml")));
            Assert.Equal("crosshair=simple", File.ReadAllText(Path.Combine(mods, "hud.cfg")).Trim());
            // The record is read back from the res_mods and mods folders, and it lists each file
            // it expects in mods.
            var recorded = Brivavel.Most.Modification.Storage.Modifications.Deserialize(resMods, mods);
            Assert.Equal("hud", Assert.Single(recorded).Name);
            Assert.Contains("hud/crosshair.xml", recorded.Files.ModsExpected.Keys);
        }

        [Fact]
        public void CopyOverALongerFileLeavesOnlyTheCopy()
        {
            string from = folder.Write("from.cfg", "new");
            string to = folder.Write("to.cfg", "old and longer");

            // The target must end up holding exactly the three characters of the source, with
            // nothing left of the older 14-character text.
            Brivavel.Most.Engine.Factory.Model.Transaction.Copy.Generate(from, to, 0, 3, null, CancellationToken.None).Execute().Wait();

            Assert.Equal("new", File.ReadAllText(to));
        }

        [Fact]
        public void ArchiveTheHostLacksFailsTheInstallAndLeavesNothingInTheCache()
        {
            Client client = HostClient.Create(folder);
            // Set after Create, so the configuration download succeeds and only the archive
            // request fails.
            host.Missing = "hud.zip";

            // Install waits on the plan's tasks, so the download failure arrives wrapped in an
            // AggregateException.
            var error = Assert.Throws<AggregateException>(() => HostClient.Install(client));

            var cannotLoad = Assert.IsType<Brivavel.Most.Engine.CannotLoadFile>(error.InnerException);
            Assert.IsType<System.Net.WebException>(cannotLoad.InnerException);
            // No hud.zip, and no file whose name starts with it, is left in the cache.
            Assert.Empty(Directory.GetFiles(RawStorage.Cache.Combine("1.0.0.0"), "hud.zip*"));
            Assert.False(File.Exists(Path.Combine(folder.Path, "client", "res_mods", "1.0.0.0", "Brivavel.Most.Modifications.config")));
        }
    }
}
