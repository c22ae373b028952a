/*
 * Checks that a client's modifications file survives a save and reload, and how install state is
 * worked out from it. Each test starts with a game folder that holds one res_mods file of 3 bytes
 * and one mods package of 5 bytes. Install builds one modification, records both folders' files as
 * expected, serializes into res_mods and reads the result back from disk. The tests then compare
 * that reloaded set with a selection through InstallFactory.State, compare sets with swapped
 * flags, and exercise how Groups and its list view model follow removals and replacements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Group = Brivavel.Most.Modification.Model.Group;
using Groups = Brivavel.Most.Modification.Model.Groups;
using GroupItems = Talritra.Control.ViewModel.ImageItems<Brivavel.Most.Modification.Model.Group>;
using InstallFactory = Brivavel.Most.Modification.Install.Factory;
using InstallModel = Brivavel.Most.Modification.Install.Model;
using Modifications = Brivavel.Most.Modification.Model.Modifications;
using RawModification = Brivavel.Model.Raw.Modification;

namespace Brivavel.Most.Tests.Modification
{
    /// <summary>
    /// A client's modifications file, saved after an install and loaded back with the mod folders.
    /// </summary>
    public class ModificationsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder, and
        /// Dispose deletes it.
        /// </summary>
        private readonly TempFolder folder = new TempFolder();
        private readonly string resMods;
        private readonly string mods;

        public ModificationsTests()
        {
            // Both folders sit under the version folder "1.0.0". The serializer writes its config
            // into resMods, which is why that config later shows up among the actual res_mods
            // files.
            resMods = Path.Combine(folder.Path, "res_mods", "1.0.0");
            mods = Path.Combine(folder.Path, "mods", "1.0.0");
            // "abc" is 3 bytes and becomes the expected size of gui/a.xml; the 5 bytes of "12345"
            // become the size of pack/b.wotmod.
            Write("gui/a.xml", "abc");
            folder.Write("mods/1.0.0/pack/b.wotmod", "12345");
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        /// <summary>
        /// Prefixes every name with res_mods/1.0.0/, so callers pass paths relative to the resMods
        /// folder.
        /// </summary>
        private void Write(string name, string text)
        {
            folder.Write("res_mods/1.0.0/" + name, text);
        }

        /// <summary>
        /// Saves the selection with both folders listed as expected, as the engine does after an
        /// install, and loads it back.
        /// </summary>
        private Modifications Install()
        {
            // Raw values are strings: "3;7" yields two package files with transactions 3 and 7,
            // and "12" yields patch transaction 12.
            Modifications installed = Brivavel.Most.Modification.Factory.Model.Modifications.Generate(new List<RawModification>
            {
                new RawModification { Name = "modA", Enabled = "true", PackageTransactions = "3;7", PatchTransaction = "12" },
            });
            // Expected sizes are read before Serialize writes the config file, so the expected map
            // holds only gui/a.xml, while the actual map read on load also holds the config.
            installed.Files.ResModsExpected = Brivavel.Factory.Model.Files.Generate(Brivavel.Storage.Model.Raw.Files.Deserialize(resMods));
            installed.Files.ModsExpected = Brivavel.Factory.Model.Files.Generate(Brivavel.Storage.Model.Raw.Files.Deserialize(mods));
            Brivavel.Most.Modification.Storage.Modifications.Serialize(resMods, installed);
            // The set is loaded back from disk instead of returning installed, so each test works
            // with what the saved file actually holds.
            return Brivavel.Most.Modification.Storage.Modifications.Deserialize(resMods, mods);
        }

        [Fact]
        public void SavedModificationsLoadBackWithTheFilesOnDisk()
        {
            Modifications installed = Install();
            // Written after the save, so it appears among the actual files but not among the
            // expected ones.
            Write("gui/new.xml", "new");

            Modifications loaded = Brivavel.Most.Modification.Storage.Modifications.Deserialize(resMods, mods);

            var modification = Assert.Single(loaded);
            Assert.Equal("modA", modification.Name);
            Assert.True(modification.Enabled);
            Assert.Equal(new[] { 3, 7 }, modification.Package.Select(file => file.Transaction));
            Assert.Equal(12, modification.Patch.Transaction);
            Assert.Equal(new Dictionary<string, long> { ["gui/a.xml"] = 3 }, loaded.Files.ResModsExpected);
            // Keys are sorted ordinally so the check does not depend on enumeration order; the
            // serializer's own config is counted as an actual file.
            Assert.Equal(new[] { "Brivavel.Most.Modifications.config", "gui/a.xml", "gui/new.xml" }, loaded.Files.ResModsActual.Keys.OrderBy(key => key, StringComparer.Ordinal));
            Assert.Equal(new Dictionary<string, long> { ["pack/b.wotmod"] = 5 }, loaded.Files.ModsExpected);
            // Nothing in the mods folder changed since the save, so actual must equal expected.
            Assert.Equal(loaded.Files.ModsExpected, loaded.Files.ModsActual);
        }

        [Fact]
        public void ChangedFileAsksForRestoreWhileIgnoredFilesDoNot()
        {
            Modifications installed = Install();
            // The selection is a clone, so the path and size set below change only the selection.
            Modifications selected = (Modifications)installed.Clone();
            selected.Single().Package[0].Path = "1.0.0/mods/a.zip";
            selected.Single().Package[0].Size = 20;
            var rules = Brivavel.Most.Configuration.Factory.HashCodeRules.Generate(null);
            var names = new HashSet<string> { "modA" };
            // A new file that the default rules from Generate(null) must not count: with it
            // present, the state is still expected to be Unknown.
            Write("gui/readme.txt", "read me");

            InstallModel unchanged = InstallFactory.State(selected, Brivavel.Most.Modification.Storage.Modifications.Deserialize(resMods, mods), rules, names, folder.Path);
            // "changed" is 7 bytes against the recorded 3, so gui/a.xml no longer matches and the
            // modification needs a restore.
            Write("gui/a.xml", "changed");
            InstallModel changed = InstallFactory.State(selected, Brivavel.Most.Modification.Storage.Modifications.Deserialize(resMods, mods), rules, names, folder.Path);

            Assert.Equal(InstallModel.States.Unknown, unchanged.State);
            Assert.Equal(InstallModel.States.Update, changed.State);
            Assert.Equal(1, changed.Restore);
            Assert.Equal(20, changed.RestoreDownload);
        }

        [Fact]
        public void UpdatedModificationCountsTheDownloadOfPackagesMissingFromTheCache()
        {
            Modifications installed = Install();
            // Transaction 4 is not among the installed 3 and 7, so the selection differs from what
            // is installed.
            Modifications selected = Brivavel.Most.Modification.Factory.Model.Modifications.Generate(new List<RawModification>
            {
                new RawModification { Name = "modA", Enabled = "true", PackageTransactions = "4" },
            });
            // No file exists at this path under the test folder, so the package has to be
            // downloaded.
            selected.Single().Package[0].Path = "1.0.0/mods/a.zip";
            selected.Single().Package[0].Size = 20;

            // The installed set is passed as built by Install, without reading the folder again.
            InstallModel update = InstallFactory.State(selected, installed, Brivavel.Most.Configuration.Factory.HashCodeRules.Generate(null), new HashSet<string> { "modA" }, folder.Path);

            Assert.Equal(InstallModel.States.Update, update.State);
            Assert.Equal(1, update.Update);
            Assert.Equal(20, update.UpdateDownload);
        }

        [Fact]
        public void SetsWhoseModificationsSwapTheirEnabledFlagsDiffer()
        {
            // Both sets have the same names and one enabled modification each; only which one is
            // enabled differs.
            Modifications first = Set("true", "false");
            Modifications second = Set("false", "true");

            Assert.False(first.Equals(second));
            // Both Equals and Match must tell the swap apart.
            Assert.False(first.Match(second));
        }

        private static Modifications Set(string enabledA, string enabledB)
        {
            return Brivavel.Most.Modification.Factory.Model.Modifications.Generate(new List<RawModification>
            {
                new RawModification { Name = "modA", Enabled = enabledA, PackageTransactions = "3" },
                new RawModification { Name = "modB", Enabled = enabledB, PackageTransactions = "4" },
            });
        }

        [Fact]
        public void GroupsTakenOutNoLongerDriveTheActiveGroup()
        {
            var removed = new Group("Crosshair", true);
            var replaced = new Group("HudLib", true);
            var replacement = new Group("Sound");
            var groups = new Groups { removed };

            // Each group leaves the collection a different way: through Remove, through an index
            // replacement, and through Remove after an Add.
            groups.Remove(removed);
            groups.Add(replaced);
            groups[0] = replacement;
            groups.Remove(replacement);
            // Activating or deactivating groups that are no longer in the collection must not set
            // its Active group.
            removed.IsActive = true;
            replaced.IsActive = false;
            replaced.IsActive = true;
            replacement.IsActive = false;
            replacement.IsActive = true;

            Assert.Empty(groups);
            Assert.Null(groups.Active);
        }

        [Fact]
        public void GroupListFollowsANewModelAndAReplacedGroup()
        {
            var groups = new Groups { new Group("Crosshair"), new Group("HudLib", true) };
            var list = new GroupItems();
            var changes = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)list).PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
            list.ActiveChanged += (sender, item) => changes.Add(item.Key);

            // Assigning Model fills the list from the groups already present, HudLib among them
            // with its flag set.
            list.Model = groups;
            // Replacing index 0 in the model must replace the first item of the list in place,
            // keeping the order.
            groups[0] = new Group("Sound");

            Assert.Equal(new[] { "Sound", "HudLib" }, list.Select(item => item.Key));
            Assert.Contains("IsEmpty", changes);
            Assert.Contains("HudLib", changes);
        }
    }
}
