/*
 * Builds the modifications view and its handlers, and works out whether the installed
 * modifications match the selected ones. State asks the install factory for metrics twice. The
 * first pass runs before the expected files in the mods folder are filled in, and the second runs
 * after them; they are filled from enabled packages whose transactions go outside the version
 * folder. The metrics come back through the out parameter and are reduced to Normal or Modified.
 */
using Brivavel.Extensions;
using Brivavel.Model;
using Brivavel.Model.Raw;
using static Brivavel.Most.Background.Modifications.Model;
using Brivavel.Most.DarkFlat.Modifications.Handler;
using Brivavel.Most.DarkFlat.Modifications.Status;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Modification.Install;
using Talritra.Extensions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Files = Brivavel.Model.Files;


namespace Brivavel.Most.DarkFlat.Modifications
{
    using Model = Brivavel.Most.Modification.Install.Model;

    public static class Factory
    {
        public static View View(MediaPlayer model)
        {
            var result = new View(model);

            // The Groups and Status child views are set up by their own factories after the view
            // is constructed.
            Groups.Factory.Build(result.Groups);
            Status.Factory.Build(result.Status);

            return result;
        }

        public static Handlers Handler()
        {
            // Handler reads both the modifications and the configurations views from Context, so
            // Context.View must be set before this call.
            var view = Context.View.Modifications;
            // The program's one state processor, which the main window was handed, is the one
            // bound to the view.
            var stateProcessor = Talritra.ServiceLocator.GetService<StateProcessor>();
            stateProcessor.View = view;
            stateProcessor.Configurations = Context.View.Configurations;

            return new()
            {
                Selector = new Selector(),

                StateProcessor = stateProcessor,

                Install = new Install()
                {
                    View = view
                },

                StateMaker = new StateMaker()
                {
                    View = view
                }
            };
        }

        /// <summary>
        /// This one shared instance stands in for computed metrics whenever the model is read-only
        /// or null.
        /// </summary>
        private static readonly Model Default = new();

        public static States State(Engine.Model.Modifications model, HashSet<string> names, HashCodeRules hashCodeRules, out Model metrics)
        {
            // The cache folder is chosen per client version.
            return CheckMetrics(model, names, Configuration.Storage.Raw.Storage.Cache.Combine(model?.Client.Version), hashCodeRules, out metrics);
        }

        private static States CheckMetrics(Engine.Model.Modifications model, HashSet<string> names, string cachePath, HashCodeRules hashCodeRules, out Model metrics)
        {
            // A null model counts as read-only, so both passes then yield Default.
            bool isReadOnly = model?.IsReadOnly ?? true;

            Model metrics0 = isReadOnly ? Default : Brivavel.Most.Modification.Install.Factory.State(model?.Selected, model?.Actual, hashCodeRules, names, cachePath, true);
            // The out parameter is assigned here so that the early return below still sets it.
            metrics = metrics0;

            // Without transactions, package paths can't be resolved, so only the first pass
            // counts.
            if (model?.Client?.Transactions == null) return GetStatesFromMetrics(metrics0);

            // The expected files are computed only when missing or empty. They are written back
            // into the model, so later calls reuse them.
            if (model.Actual.Files.ModsExpected == null || model.Actual.Files.ModsExpected.IsEmpty)
            {
                IEnumerable<string> possibleFileNames = GetPossiblePackagesInModsFolder(model);
                model.Actual.Files.ModsExpected = GetExpectedFilesFromModFolder(model.Actual?.Files?.ModsActual, possibleFileNames);
            }

            // The second pass, with the false flag, runs after the expected files are filled in
            // and can only clear an Unknown result from the first.
            Model metrics1 = isReadOnly ? Default : Brivavel.Most.Modification.Install.Factory.State(model?.Selected, model?.Actual, hashCodeRules, names, cachePath, false);

            // Only an Unknown first result is replaced. For example, Unknown then Modified-worthy
            // state gives the second state, while a known first state stays even if the second
            // differs.
            if (metrics0.State == Model.States.Unknown && metrics1.State != Model.States.Unknown)
            {
                metrics0.State = metrics1.State;
            }

            metrics = metrics0;

            return GetStatesFromMetrics(metrics0);
        }

        /// <summary>
        /// Unknown (nothing to do) maps to Normal; every other state maps to Modified.
        /// </summary>
        private static States GetStatesFromMetrics(Model metrics)
        {
            if (metrics.State == Model.States.Unknown)
            {
                return States.Normal;
            }
            else
            {
                return States.Modified;
            }
        }

        /// <summary>
        /// Enabled entries give their packages' transaction indexes, which are turned into paths.
        /// Only paths whose destination is outside the version folder are kept, then reduced to
        /// file names and deduplicated. Only the last extension is stripped, so a name like
        /// "pack.v1.zip" becomes "pack.v1", which still has an extension and is later treated as a
        /// single file.
        /// </summary>
        public static IEnumerable<string> GetPossiblePackagesInModsFolder(Engine.Model.Modifications model)
        {
            return model.Actual
                .Where(x => x.Enabled)
                .SelectMany(x => x.Package)
                .Select(package => package.Transaction)
                .Select(transition => model.Client?.Transactions?.PathFromIndex(transition))
                .Where(path => model.Client.Transactions.DestinationOf(path) == Brivavel.Most.Modification.Model.TransactionDestination.mods_outside_version_folder)
                .Select(path => Path.GetFileNameWithoutExtension(path))
                .Distinct();
        }

        private static Files GetExpectedFilesFromModFolder(Files actualFiles, IEnumerable<string> possibleFileNamesInModsFolder)
        {
            Files result = new();

            // An empty or null candidate list yields an empty result.
            if (possibleFileNamesInModsFolder is null || !possibleFileNamesInModsFolder.Any()) { return result; }

            foreach (var possibleFileName in possibleFileNamesInModsFolder)
            {
                // A name without an extension is treated as a folder. Actual keys are copied when
                // they start with the name and their first '/' sits right after it. For example,
                // "pack" matches "pack/a.dat" (the '/' is at index 4, the name's length) but not
                // "package/a.dat" (the '/' is at 7).
                if (!Path.HasExtension(possibleFileName))
                {
                    actualFiles
                        .Where(actualFile => actualFile.Key.StartsWith(possibleFileName) &&
                                             actualFile.Key.IndexOf(Path.AltDirectorySeparatorChar) == possibleFileName.Length)
                        .ForEach(pair => result.Add(pair.Key, pair.Value));
                }
                else
                {
                    // A name with an extension is expected as one file. It gets the value from the
                    // actual files, or 0 when the file is absent.
                    if (actualFiles.TryGetValue(possibleFileName, out var lenght))
                    {
                        result.Add(possibleFileName, lenght);
                    }
                    else
                    {
                        result.Add(possibleFileName, 0);
                    }
                }
            }

            return result;
        }
    }
}
