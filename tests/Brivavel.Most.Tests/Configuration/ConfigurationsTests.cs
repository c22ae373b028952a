/*
 * Tests how the configuration storage loads a version's cache. The constructor writes a consistent
 * cache for version 1.0.0: index, configuration tree, localizations, two transactions and
 * additions. Each test either loads that cache or overwrites one file to vary or break it. The
 * class joins the "Global state" collection because RawStorage.Path is static, and xUnit runs the
 * tests of one collection one at a time.
 */
using System;
using System.Linq;
using Brivavel.Most.Configuration;
using Xunit;
using RawStorage = Brivavel.Most.Configuration.Storage.Raw.Storage;
using RawUpdates = Brivavel.Most.Configuration.Storage.Raw.Updates;

namespace Brivavel.Most.Tests.Configuration
{
    /// <summary>
    /// A data folder's configuration cache, loaded the way the program's loader does it.
    /// </summary>
    [Collection("Global state")]
    public class ConfigurationsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and cache.
        /// </summary>
        private readonly TempFolder folder = new TempFolder();

        public ConfigurationsTests()
        {
            RawStorage.Path = folder.Path;
            // The index gives version 1.0.0 Transactions="2", which matches the two Load entries
            // written to .Transactions below.
            Write(".Configurations", "<Configurations><Configuration Version=\"1.0.0\" Transactions=\"2\"><Releases><Release Realm=\"RU\">2024-01-02T03:04:05Z</Release></Releases></Configuration></Configurations>");
            // An OR group, Crosshair, holds modA, which has one path for all realms and one for
            // RU. Only gui/own.xml has an explicit hash rule.
            Write("1.0.0/.Configuration", "<Configuration Name=\"Root\" Version=\"1.0.0\"><Items>"
                + "<Item Kind=\"OR\" Name=\"Crosshair\"><Items><Item Name=\"modA\"><Items /><Paths><Path>res_mods/a</Path><Path Realm=\"RU\">res_mods/ru</Path></Paths></Item></Items></Item>"
                + "</Items><HashCodeRules><File Name=\"gui/own.xml\" Action=\"None\" /></HashCodeRules></Configuration>");
            Write("1.0.0/.Localizations", "<Configuration Version=\"1.0.0\"><Items>"
                + "<Item Name=\"Crosshair\"><Localizations><Localization Language=\"ru-RU\" Name=\"Прицелы\" /></Localizations></Item>"
                + "<Item Name=\"modA\"><Localizations><Localization Language=\"ru-RU\" Name=\"Мод А\" /></Localizations></Item>"
                + "</Items></Configuration>");
            Write("1.0.0/.Transactions", "<Configuration Version=\"1.0.0\"><Transactions>"
                + "<Load Timestamp=\"2024-01-01T00:00:00\" Size=\"10\" IsRequired=\"true\">.Configuration</Load>"
                + "<Load Timestamp=\"2024-01-01T00:00:00\" Destination=\"MODS\" Size=\"20\">mods/a.zip</Load>"
                + "</Transactions></Configuration>");
            Write("1.0.0/.Additions", "<Configuration Version=\"1.0.0\"><Additions><Addition Modifications=\"modA\" /></Additions></Configuration>");
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        private void Write(string name, string text)
        {
            // Prefixing the cache's folder name puts each file where the loader looks for the
            // cache under RawStorage.Path.
            folder.Write(RawStorage.Cache.Name + "/" + name, text);
        }

        [Fact]
        public void CacheLoadsIntoTheModel()
        {
            var configurations = Brivavel.Most.Configuration.Storage.Configurations.Deserialize();

            var configuration = Assert.Single(configurations.Values);
            Assert.Equal("1.0.0", configuration.Version);
            // Names holds the modification modA but not its group, Crosshair.
            Assert.Equal(new[] { "modA" }, configuration.Names.ToArray());
            // For RU, the realm-free path res_mods/a comes first in the list.
            Assert.Equal("res_mods/a", configuration.Path("RU", "modA")[0]);
            Assert.Equal(2, configuration.Transactions.Count);
            Assert.Equal(Brivavel.Model.HashCodeRules.Action.None, configuration.HashCodeRules["gui/own.xml"]);
            // gui/own.xml keeps its listed action, None, while gui/readme.txt, listed nowhere,
            // gets Ignore.
            Assert.Equal(Brivavel.Model.HashCodeRules.Action.Ignore, configuration.HashCodeRules["gui/readme.txt"]);
        }

        [Fact]
        public void VersionThatDoesNotMatchItsFolderIsRefused()
        {
            // A localizations file claiming version 0.9.0 inside folder 1.0.0 makes the whole load
            // throw VersionBroken, naming the wrong version.
            Write("1.0.0/.Localizations", "<Configuration Version=\"0.9.0\"><Items /></Configuration>");

            var error = Assert.Throws<VersionBroken>(() => Brivavel.Most.Configuration.Storage.Configurations.Deserialize());
            Assert.Contains("0.9.0", error.Message);
        }

        [Fact]
        public void TransactionCountThatDoesNotMatchTheIndexIsRefused()
        {
            // The index now promises three transactions while .Transactions still lists two, so
            // the load throws CountBroken.
            Write(".Configurations", "<Configurations><Configuration Version=\"1.0.0\" Transactions=\"3\"><Releases /></Configuration></Configurations>");

            Assert.Throws<CountBroken>(() => Brivavel.Most.Configuration.Storage.Configurations.Deserialize());
        }

        [Fact]
        public void SavedCacheKeepsADisabledItem()
        {
            Write("1.0.0/.Configuration", "<Configuration Name=\"Root\" Version=\"1.0.0\"><Items>"
                + "<Item Name=\"modA\" Enabled=\"false\"><Items /><Paths><Path>res_mods/a</Path></Paths></Item></Items></Configuration>");

            // Writes the loaded model back into the cache, so the reload reads what Serialize
            // wrote rather than the hand-written file.
            Brivavel.Most.Configuration.Storage.Configurations.Serialize(Brivavel.Most.Configuration.Storage.Configurations.Deserialize());

            Assert.False(Brivavel.Most.Configuration.Storage.Configurations.Deserialize()["1.0.0"].Find("modA").Enabled);
        }

        [Fact]
        public void ClonesKeepTheirContentAndStandApart()
        {
            // The root is disabled and has one update, with a dotted date string and one Russian
            // localization.
            Write("1.0.0/.Configuration", "<Configuration Name=\"Root\" Version=\"1.0.0\" Enabled=\"false\"><Updates><Update UpdateDateTimeString=\"01.02.2024 10:00:00\">"
                + "<Localizations><UpdateLocalization Language=\"ru-RU\">text</UpdateLocalization></Localizations></Update></Updates></Configuration>");
            var configuration = Brivavel.Most.Configuration.Storage.Raw.Configuration.Deserialize("1.0.0");
            var update = new Brivavel.Most.Configuration.Model.Update { ["ru-RU"] = new Brivavel.Most.Configuration.Model.UpdateLocalization() };

            // The clone must compare equal and carry Enabled and Updates. Adding be-BY to a clone
            // of update leaves update without it, so each clone holds its own entries.
            var configurationClone = (Brivavel.Most.Configuration.Model.Raw.Configuration)configuration.Clone();
            update.Clone().Add("be-BY", new Brivavel.Most.Configuration.Model.UpdateLocalization());

            Assert.Equal(configuration, configurationClone);
            Assert.Equal("false", configurationClone.Enabled);
            Assert.Single(configurationClone.Updates);
            Assert.False(update.ContainsKey("be-BY"));
        }

        [Fact]
        public void UpdateTimeSavedUnderAnotherCalendarLoadsBack()
        {
            var time = new DateTime(2024, 2, 1, 10, 0, 0);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Thai culture uses the Buddhist calendar, where 2024 reads as 2567, so this save
            // tests that the stored time does not follow the current culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try
            {
                RawUpdates.Serialize(new Brivavel.Most.Configuration.Model.Raw.Updates { new Brivavel.Most.Configuration.Model.Raw.Update { UpdateDateTime = time } }, "1.0.0");
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            // Loading under the original culture gives back the same time only if the saved text
            // did not depend on the culture at save time.
            Assert.Equal(time, Assert.Single(RawUpdates.Deserialize("1.0.0")).UpdateDateTime);
        }
    }
}
