/*
 * Builds the installed-modifications view model from one fixed configuration and modification set,
 * then checks its groups, totals, file warnings and report text. Setup gives a Crosshair group of
 * three leaves, one of them disabled, and a Sound group of one leaf, with hash rules that ignore
 * readme.txt and mark logs.wotmod with None. Installed holds only cross.a and cross.b, over four
 * file lists the caller picks. Each test hands these and the client from Client to the factory and
 * reads the view model back. The report test swaps the global resource dictionary for its own and
 * puts the old one back afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Brivavel.Model;
using Brivavel.Most.Configuration.Model;
using FormKind = Brivavel.Most.Configuration.Model.Raw.Item.FormKind;
using ConfigurationModel = Brivavel.Most.Configuration.Model.Configuration;
using EngineClient = Brivavel.Most.Engine.Model.Client;
using InstalledFactory = Brivavel.Most.DarkFlat.Modifications.Installed.Factory;
using InstalledViewModel = Brivavel.Most.DarkFlat.Modifications.Installed.ViewModel;
using InstalledItem = Brivavel.Most.DarkFlat.Modifications.Installed.Item.ViewModel;
using NameComparer = Brivavel.Most.DarkFlat.Helpers.Comparers.NameComparer;
using ModificationItem = Brivavel.Most.Modification.Model.Modification;
using ModificationSet = Brivavel.Most.Modification.Model.Modifications;
using ReportHelper = Brivavel.Most.DarkFlat.Helpers.ModificationsReportHelper;

namespace Brivavel.Most.Tests.DarkFlat
{
    /// <summary>
    /// The installed-modifications list of a client: its groups, the check of the files found in
    /// the mods and res_mods folders against those expected, and the report text built from it.
    /// The client row builds it through the engine client, whose setters go through WPF's
    /// dispatcher, which Mono lacks; the tests hand the same configuration and set to the factory.
    /// </summary>
    [Collection("Global state")]
    public class InstalledTests
    {
        /// <summary>
        /// A leaf of the AND form with no children; its localized Name is the text the report shows
        /// for the mod, and enabled defaults to true, which only cross.b overrides.
        /// </summary>
        private static Item Leaf(string name, string title, bool enabled = true)
        {
            return new Item(FormKind.AND, name, enabled) { Items = new Items(), Localization = new Localizations { Name = title } };
        }

        /// <summary>
        /// Builds a Files collection from path and size pairs; called with no pairs it stays empty,
        /// which is how the tests mark a folder that plays no part.
        /// </summary>
        private static Files Files(params (string Path, long Size)[] files)
        {
            var result = new Files();
            foreach (var file in files)
            {
                result.Add(file.Path, file.Size);
            }
            return result;
        }

        private static ConfigurationModel Setup()
        {
            // Ignore drops readme.txt from every file list, while None still lists logs.wotmod as
            // unidentified but keeps it from raising the warning flag.
            var rules = new HashCodeRules();
            rules.Add("readme.txt", HashCodeRules.Action.Ignore);
            rules.Add("logs.wotmod", HashCodeRules.Action.None);
            return new ConfigurationModel("1.0.0", FormKind.AND, "root", true)
            {
                HashCodeRules = rules,
                Items = new Items
                {
                    new Item(FormKind.AND, "Crosshair", true)
                    {
                        // This localized name heads the group's block in the report as
                        // "Crosshairs:"; the Sound group below has no installed mod, so the built
                        // list holds this group alone.
                        Localization = new Localizations { Name = "Crosshairs" },
                        Items = new Items { Leaf("cross.a", "Cross A"), Leaf("cross.b", "Cross B", false), Leaf("cross.c", "Cross C") }
                    },
                    new Item(FormKind.AND, "Sound", true)
                    {
                        Localization = new Localizations { Name = "Sounds" },
                        Items = new Items { Leaf("sound.a", "Sound A") }
                    }
                }
            };
        }

        /// <summary>
        /// The four lists are, for res_mods and for mods, the files found on disk and the files
        /// recorded as expected; only cross.a (enabled) and cross.b (disabled) are installed, so
        /// cross.c and sound.a are not.
        /// </summary>
        private static ModificationSet Installed(Files resModsActual, Files resModsExpected, Files modsActual, Files modsExpected)
        {
            var installed = new ModificationSet
            {
                Files = new ModificationSet.FileCollection { ResModsActual = resModsActual, ResModsExpected = resModsExpected, ModsActual = modsActual, ModsExpected = modsExpected }
            };
            installed.Add(new ModificationItem { Name = "cross.a", Enabled = true, Package = new ModificationItem.Files(), Patch = new ModificationItem.File() });
            installed.Add(new ModificationItem { Name = "cross.b", Enabled = false, Package = new ModificationItem.Files(), Patch = new ModificationItem.File() });
            return installed;
        }

        /// <summary>
        /// Its res_mods and mods paths are what an unidentified file gets as its Location,
        /// depending on which folder it was found in.
        /// </summary>
        private static EngineClient Client()
        {
            return new EngineClient(new Talritra.Model.Client
            {
                Path = "C:/Games/Brivavel",
                Extensions = new Talritra.Model.Extensions { PathResMods = "C:/Games/Brivavel/res_mods/1.0.0", PathMods = "C:/Games/Brivavel/mods/1.0.0" }
            });
        }

        [Fact]
        public void InstalledListHoldsTheInstalledModsByGroupAndTheUnidentifiedAndModifiedFiles()
        {
            var viewModel = new InstalledViewModel();
            // In res_mods, cross.xml matches at 100, hangar.xml is expected at 40 but found at 60,
            // readme.txt is ignored and unknown.xml has no expected entry; the mods file matches
            // at 2048.
            var installed = Installed(
                Files(("gui/cross.xml", 100), ("gui/hangar.xml", 60), ("readme.txt", 5), ("gui/unknown.xml", 7)),
                Files(("gui/cross.xml", 100), ("gui/hangar.xml", 40)),
                Files(("cross.wotmod", 2048)),
                Files(("cross.wotmod", 2048)));

            InstalledFactory.Build(viewModel, Setup(), installed, Client(), false);

            var group = Assert.Single(viewModel);
            Assert.Equal("Crosshair", group.Name);
            // The disabled cross.b is listed too, in the order the set holds the mods.
            Assert.Equal(new[] { "cross.a", "cross.b" }, group.Select(item => item.Name));
            Assert.Equal(2, viewModel.TotalCount);
            // The total is the count of installed mods followed by a size in kilobytes.
            Assert.Equal("2 (2 KB)", viewModel.Total);
            // The changed file shows its expected and actual sizes; the ignored readme is left out.
            Assert.Equal("gui/hangar.xml (40/60)", Assert.Single(viewModel.ModifiedFiles).Title);
            var unidentified = Assert.Single(viewModel.UnidentifiedFiles);
            Assert.Equal("gui/unknown.xml (7 B)", unidentified.Title);
            // The file was found in res_mods, so its location is the client's res_mods path.
            Assert.Equal("C:/Games/Brivavel/res_mods/1.0.0", unidentified.Location);
            Assert.True(viewModel.HasModifiedFilesFiles);
            Assert.True(viewModel.HasUnidentifiedFiles);
        }

        [Fact]
        public void AnUnknownModsFileWithTheNoneRuleIsListedButRaisesNoWarning()
        {
            var viewModel = new InstalledViewModel();
            // logs.wotmod is on disk in mods but not expected, so it counts as unidentified; its
            // None rule is the only thing keeping the warning off.
            var installed = Installed(
                Files(),
                Files(),
                Files(("cross.wotmod", 10), ("logs.wotmod", 3)),
                Files(("cross.wotmod", 10)));

            InstalledFactory.Build(viewModel, Setup(), installed, Client(), false);

            Assert.Equal("logs.wotmod", Assert.Single(viewModel.UnidentifiedFiles).Name);
            Assert.False(viewModel.HasUnidentifiedFiles);
            Assert.Empty(viewModel.ModifiedFiles);
            Assert.False(viewModel.HasModifiedFilesFiles);
        }

        [Fact]
        public void SelectedAndInstalledModsWhoseNamesDifferOnlyInCaseAreTheSameMod()
        {
            // The comparer matches names without regard to case, so Except finds a partner for
            // "Cross.A" and leaves nothing.
            var selected = new[] { new InstalledItem(Leaf("Cross.A", "Cross A"), 0) };
            var installed = new[] { new InstalledItem(Leaf("cross.a", "Cross A"), 0) };

            Assert.Empty(selected.Except(installed, new NameComparer()));
        }

        [Fact]
        public void ARebuildAfterTheUnidentifiedAndModifiedFilesAreGoneClearsTheWarnings()
        {
            var viewModel = new InstalledViewModel();
            // The first build sees a size change and an unknown file, so both warnings are raised.
            InstalledFactory.Build(viewModel, Setup(), Installed(Files(("gui/hangar.xml", 60), ("gui/unknown.xml", 7)), Files(("gui/hangar.xml", 40)), Files(), Files()), Client(), false);
            Assert.True(viewModel.HasUnidentifiedFiles && viewModel.HasModifiedFilesFiles);

            // Rebuilding the same view model with matching files must clear the earlier lists and
            // flags, not add to them.
            InstalledFactory.Build(viewModel, Setup(), Installed(Files(("gui/hangar.xml", 40)), Files(("gui/hangar.xml", 40)), Files(), Files()), Client(), false);

            Assert.Empty(viewModel.UnidentifiedFiles);
            Assert.Empty(viewModel.ModifiedFiles);
            Assert.False(viewModel.HasUnidentifiedFiles);
            Assert.False(viewModel.HasModifiedFilesFiles);
        }

        [Fact]
        public void ReportOfInstalledModsMarksEachModAndListsTheFilesUnderTheirHeadings()
        {
            // The report looks up its two headings in this global dictionary; the old one is kept
            // so the finally block can restore it.
            IDictionary previous = Talritra.Resources.Dictionary;
            Talritra.Resources.Dictionary = new Hashtable
            {
                { ReportHelper.Files.UnidentifiedFilesMessage, "Unidentified files" },
                { ReportHelper.Files.ModifiedFilesMessage, "Modified files" }
            };
            try
            {
                var viewModel = new InstalledViewModel();
                var installed = Installed(
                    Files(("gui/hangar.xml", 60), ("gui/unknown.xml", 7)),
                    Files(("gui/hangar.xml", 40)),
                    Files(),
                    Files());
                InstalledFactory.Build(viewModel, Setup(), installed, Client(), false);

                string[] lines = ReportHelper.GetModificationsInfo("Brivavel EU 1.0.0", "Launcher", "C:/Games/Brivavel", new DateTime(2024, 5, 1, 10, 30, 0), viewModel)
                    .ToString().Split(Talritra.Resources.BreakLines, StringSplitOptions.None);

                // Only the start of the first line is fixed; the rest of it depends on the
                // machine.
                Assert.StartsWith(Talritra.OperatingSystem.Title + " " + Talritra.Platform.Name + " [", lines[0]);
                Assert.Equal(new[] { "Brivavel EU 1.0.0 (Launcher)", "C:/Games/Brivavel" }, lines.Skip(1).Take(2));
                // The timestamp uses the current culture's short date and long time formats, so it
                // is built the same way here.
                Assert.Equal("[" + new DateTime(2024, 5, 1).ToShortDateString() + " " + new DateTime(2024, 5, 1, 10, 30, 0).ToLongTimeString() + "]", lines[3]);
                // "+" marks an enabled mod and "-" a disabled one; the modified file's line ends
                // in a space after its title, where the unidentified file's line has its location.
                Assert.Equal(new[]
                {
                    "",
                    "Crosshairs:",
                    "  + Cross A",
                    "  - Cross B",
                    "",
                    "Unidentified files:",
                    "  gui/unknown.xml (7 B) C:/Games/Brivavel/res_mods/1.0.0",
                    "",
                    "Modified files:",
                    "  gui/hangar.xml (40/60) ",
                    ""
                }, lines.Skip(4));
            }
            finally
            {
                // Restored in finally so the other tests see the previous dictionary even when an
                // assertion fails.
                Talritra.Resources.Dictionary = previous;
            }
        }
    }
}
