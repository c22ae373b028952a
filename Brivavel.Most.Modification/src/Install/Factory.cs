/*
 * Works out what an install run would do for one mods folder. State compares the saved file list
 * of the chosen folder with its disk listing. It passes the selected and installed modification
 * sets to Restore when the disk listing is empty but a saved list exists, or when the two lists
 * disagree, and to Update otherwise. Both methods fill a Model with a state and counts, using the
 * static Metrics buckets. State clears those buckets at the start of each call, and Count fills
 * them by sorting each modification into add, remove, enable, disable, changed or unchanged.
 */
using Brivavel.Model;
using Brivavel.Most.Modification.Model;
using Talritra;
using static Talritra.AppLogger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivavel.Most.Modification.Install
{
    public static class Factory
    {
        /// <summary>
        /// names limits which modifications are counted. cachePath is the folder where package
        /// files are looked up when download sizes are computed.
        /// </summary>
        public static Model State(Brivavel.Most.Modification.Model.Modifications? selected, Brivavel.Most.Modification.Model.Modifications? actual, HashCodeRules hashCodeRules, HashSet<String> names, String cachePath, bool isResModsFolder = true)
        {
            // The buckets are static and still hold the previous call's results, so they must be
            // emptied before anything is counted.
            Metrics.Clear();

            var model = new Model();
            Files? expectedModsFiles = null;
            Files? actualModsFiles = null;
            
            // The flag chooses which folder's pair of lists is compared. expectedModsFiles holds the
            // saved list and actualModsFiles holds the disk listing.
            if (!isResModsFolder)
            {
                expectedModsFiles = actual?.Files?.ModsExpected;
            }
            else
            {
                expectedModsFiles = actual?.Files?.ResModsExpected;
            }
            
            if (!isResModsFolder)
            {
                actualModsFiles = actual?.Files?.ModsActual;
            }
            else
            {
                actualModsFiles = actual?.Files?.ResModsActual;
            }
            
            // If any input or either chosen list is null, no branch runs. The returned model then
            // keeps State Unknown, the enum's zero value, with every count zero, and nothing is
            // logged.
            if (names != null && selected != null && actual != null && expectedModsFiles != null && actualModsFiles != null)
            {
                // An empty disk listing goes to Update when the saved list is empty too, and to
                // Restore when the saved list has entries.
                if (actualModsFiles.IsEmpty)
                {
                    if(expectedModsFiles.IsEmpty)
                    {
                        Factory.Update(model, selected, actual, names, cachePath);
                    }
                    else
                    {
                        Factory.Restore(model, selected, actual, names, cachePath);
                    }
                }
                else if(expectedModsFiles.IsEmpty)
                {
                    Factory.Update(model, selected, actual, names, cachePath);
                }
                else 
                {
                    // When both lists have entries, a disk listing that matches the saved list
                    // under hashCodeRules goes to Update, and any mismatch goes to Restore.
                    if(actualModsFiles.Match(expectedModsFiles, hashCodeRules))
                    {
                        Factory.Update(model, selected, actual, names, cachePath);
                    }
                    else
                    {
                        Factory.Restore(model, selected, actual, names, cachePath);
                    }
                }

                // Log runs after the model is filled, so the buckets that Concat or Apply already
                // emptied print nothing.
                Factory.Metrics.Log(model.State);
            }
            return model;
        }
        
        /// <summary>
        /// Uses the same branches as Update except where the sets agree. Here a matching pair still
        /// yields Update, with every selected name in names counted for restore. In the mismatch
        /// case, both changed and unchanged items count as restores, not just the changed ones.
        /// </summary>
        static void Restore(Model model, Brivavel.Most.Modification.Model.Modifications selected, Brivavel.Most.Modification.Model.Modifications actual, HashSet<String> names, String cachePath)
        {
            // With nothing selected, everything installed whose name is in names is removed. When
            // nothing is installed either, the state is Unknown.
            if (selected.IsEmpty)
            {
                if (actual.IsEmpty)
                {
                    model.State = Model.States.Unknown;
                }
                else
                {
                    model.State = Model.States.Remove;
                    // Removals get a count only; no download size is computed for them.
                    model.Remove = Factory.Metrics.Remove.Select(actual, names);
                }
            }
            else if (actual.IsEmpty)
            {
                model.State = Model.States.Install;
                model.Add = Factory.Metrics.Add.Select(selected, names);
                // The download size covers every selected modification, whether or not its name is
                // in names. It counts only package files missing from cachePath.
                model.AddDownload = Factory.Metrics.Add.SelectDownloadSize(selected, cachePath);
            }
            else if( selected.Match(actual) )
            {
                model.State = Model.States.Update;
                model.Restore = Factory.Metrics.Restore.Select(selected, names);
                model.RestoreDownload = Factory.Metrics.Restore.SelectDownloadSize(selected, cachePath);
            }
            else
            {
                model.State = Model.States.Update;

                // Count fills the Add, Remove, Enable, Disable, Changed and NotChanged buckets.
                // State emptied them, so the totals reflect this call only.
                Factory.Metrics.Count(selected, actual, names, cachePath);

                // Enable and Disable are reported as counts only, although their buckets also
                // record download sizes.
                model.Add = Factory.Metrics.Add.Count;
                model.AddDownload = Factory.Metrics.Add.DownloadSize;
                model.Remove = Factory.Metrics.Remove.Count;
                model.Enable = Factory.Metrics.Enable.Count;
                model.Disable = Factory.Metrics.Disable.Count;
                // Concat merges the changed and unchanged names and sizes into the restore list and
                // empties both sources.
                model.Restore = Factory.Metrics.Restore.Concat(Factory.Metrics.Changed, Factory.Metrics.NotChanged);
                model.RestoreDownload = Factory.Metrics.Restore.DownloadSize;
            }
        }
        /// <summary>
        /// Used when the disk matches the saved list, or when no saved list exists. Only
        /// differences between the selected and installed sets are reported. Identical sets leave
        /// the state Unknown, which Log skips.
        /// </summary>
        static void Update(Model model, Brivavel.Most.Modification.Model.Modifications selected, Brivavel.Most.Modification.Model.Modifications actual, HashSet<String> names, String cachePath)
        {
            if (selected.IsEmpty)
            {
                if (actual.IsEmpty)
                {
                    model.State = Model.States.Unknown;
                }
                else
                {
                    model.State = Model.States.Remove;
                    model.Remove = Factory.Metrics.Remove.Select(actual, names);
                }
            }
            else if (actual.IsEmpty)
            {
                model.State = Model.States.Install;
                model.Add = Factory.Metrics.Add.Select(selected, names);
                model.AddDownload = Factory.Metrics.Add.SelectDownloadSize(selected, cachePath);
            }
            else if (selected.Match(actual))
            {
                // Identical sets leave every count at zero in the freshly built model.
                model.State = Model.States.Unknown;
            }
            else
            {
                model.State = Model.States.Update;

                Factory.Metrics.Count(selected, actual, names, cachePath);

                model.Add = Factory.Metrics.Add.Count;
                model.AddDownload = Factory.Metrics.Add.DownloadSize;
                model.Remove = Factory.Metrics.Remove.Count;
                model.Enable = Factory.Metrics.Enable.Count;
                model.Disable = Factory.Metrics.Disable.Count;
                // Only changed items count as updates. Apply moves their names and sizes and
                // empties Changed.
                model.Update = Factory.Metrics.Update.Apply(Factory.Metrics.Changed);
                model.UpdateDownload = Factory.Metrics.Update.DownloadSize;
            }
        }

        /// <summary>
        /// Eight buckets, one per kind of change. Each holds the names and per-name download sizes
        /// gathered during one State call.
        /// </summary>
        protected static class Metrics
        {
            public static Factory.Metrics.Value Add = new Factory.Metrics.Value();
            public static Factory.Metrics.Value Remove = new Factory.Metrics.Value();
            public static Factory.Metrics.Value Restore = new Factory.Metrics.Value();
            public static Factory.Metrics.Value Enable = new Factory.Metrics.Value();
            public static Factory.Metrics.Value Disable = new Factory.Metrics.Value();
            public static Factory.Metrics.Value Update = new Factory.Metrics.Value();
            public static Factory.Metrics.Value Changed = new Factory.Metrics.Value();
            public static Factory.Metrics.Value NotChanged = new Factory.Metrics.Value();

            /// <summary>
            /// Nulls each bucket's list and dictionary, so their counts and sizes read as zero
            /// until refilled.
            /// </summary>
            public static void Clear()
            {
                Metrics.Add.Clear();
                Metrics.Remove.Clear();
                Metrics.Restore.Clear();
                Metrics.Disable.Clear();
                Metrics.Enable.Clear();
                Metrics.Update.Clear();
                Metrics.Changed.Clear();
                Metrics.NotChanged.Clear();
            }
            /// <summary>
            /// Example, with every name in names: selected {A on, new content; B off; C on} against
            /// installed {A on, old content; B on; D} puts A in Changed, B in Disable, C in Add and
            /// D in Remove.
            /// </summary>
            public static void Count(Brivavel.Most.Modification.Model.Modifications selected, Brivavel.Most.Modification.Model.Modifications actual, HashSet<String> names, String cachePath)
            {
                // actual must not hold two modifications with the same Name, or a null Name,
                // because ToDictionary throws on duplicate or null keys.
                var actualDictionary = actual.ToDictionary(item => item.Name, item => item);
                foreach (var item in selected)
                {
                    // Selected items whose names are outside names are ignored entirely.
                    if (names.Contains(item.Name))
                    {
                        // Contains uses Modification equality. An item with the same name, flag
                        // and package and patch transactions as an installed one counts as
                        // unchanged.
                        if (actual.Contains(item))
                        {
                            Metrics.NotChanged.Add(item, cachePath);
                        }
                        else if (actualDictionary.TryGetValue(item.Name, out var actualItem))
                        {
                            // The same name with the same flag but different content is a change.
                            // When the flag differs, the item counts as an enable or disable even
                            // if its packages changed too.
                            if (item.Enabled == actualItem.Enabled)
                            {
                                Metrics.Changed.Add(item, cachePath);
                            }
                            else if (item.Enabled)
                            {
                                Metrics.Enable.Add(item, cachePath);
                            }
                            else
                            {
                                Metrics.Disable.Add(item, cachePath);
                            }
                        }
                        else if (item.Enabled)
                        {
                            Metrics.Add.Add(item, cachePath);
                        }
                        else
                        {
                            // A newly selected item that is disabled counts as Disable, not Add.
                            Metrics.Disable.Add(item, cachePath);
                        }
                    }
                }
                // A snapshot of selected names, so each installed item is tested by Name only.
                var selectedNames = selected.Names;
                foreach (var item in actual)
                {
                    // Installed items in names that no selected item shares a name with are
                    // removals.
                    if (names.Contains(item.Name) && !selectedNames.Contains(item.Name))
                    {
                        Metrics.Remove.Add(item, cachePath);
                    }
                }
            }
            /// <summary>
            /// Skips Unknown. Otherwise it writes a header with the state and then one line per
            /// non-empty bucket, all inside one Buffered scope.
            /// </summary>
            public static void Log(Model.States state)
            {
                if (state != Model.States.Unknown)
                {
                    using (new Buffered())
                    {
                        Logger.Log($"[Mods: {state}]");
                        Metrics.Add.Log("Add");
                        Metrics.Remove.Log("Remove");
                        Metrics.Restore.Log("Restore");
                        Metrics.Disable.Log("Disable");
                        Metrics.Enable.Log("Enable");
                        Metrics.Update.Log("Update");
                        Metrics.Changed.Log("Changed");
                        Metrics.NotChanged.Log("NotChanged");
                    }
                }
            }

            /// <summary>
            /// Names can repeat a name added twice, while DownloadSizes keeps one entry per name.
            /// Adding A twice gives Count 2 but only one size for A.
            /// </summary>
            public class Value
            {
                public List<String>? Names;
                public Dictionary<String, Int64>? DownloadSizes;

                /// <summary>
                /// Counts name entries, including repeats, and returns 0 when no list has been
                /// created.
                /// </summary>
                public Int64 Count { get { return Names?.Count ?? 0; } }
                /// <summary>
                /// Sums every recorded size; a null dictionary gives 0.
                /// </summary>
                public Int64 DownloadSize { get { return (this.DownloadSizes?.Sum(A => A.Value)).GetValueOrDefault(0); } }

                public void Clear()
                {
                    this.DownloadSizes = null;
                    this.Names = null;
                }

                /// <summary>
                /// The list is created on first use, so a bucket nothing was added to keeps a null
                /// list.
                /// </summary>
                public void Add(String name)
                {
                    if (this.Names == null)
                    {
                        this.Names = new List<String>();
                    }
                    this.Names.Add(name);
                }
                public void Add(Modification.Model.Modification modification, String cachePath)
                {
                    if (this.DownloadSizes == null)
                    {
                        this.DownloadSizes = new Dictionary<String, Int64>();
                    }
                    this.Add(modification.Name);
                    // Only the first occurrence of a name records its size; later ones add the
                    // name without recomputing.
                    if (!this.DownloadSizes.ContainsKey(modification.Name))
                    {
                        this.DownloadSizes.Add(modification.Name, this.GetModificationDownloadSize(modification, cachePath));
                    }
                }

                /// <summary>
                /// Replaces Names with the names that are in the filter and leaves DownloadSizes
                /// untouched. It returns the new count.
                /// </summary>
                public Int64 Select(Brivavel.Most.Modification.Model.Modifications modifications, HashSet<String> names)
                {
                    this.Names = new List<String>(modifications.Where(modification => names.Contains(modification.Name)).Select(modification => modification.Name));
                    return this.Count;
                }
                /// <summary>
                /// Replaces the size table with one entry per distinct name across all given
                /// modifications. This method applies no names filter.
                /// </summary>
                public Int64 SelectDownloadSize(Brivavel.Most.Modification.Model.Modifications modifications, String cachePath)
                {
                    this.DownloadSizes = new Dictionary<string, Int64>();
                    foreach (Brivavel.Most.Modification.Model.Modification modification in modifications)
                    {
                        if (!this.DownloadSizes.ContainsKey(modification.Name))
                        {
                            this.DownloadSizes.Add(modification.Name, this.GetModificationDownloadSize(modification, cachePath));
                        }
                    }
                    return this.DownloadSize;
                }
                /// <summary>
                /// Sums the Size of each package file whose path under cachePath does not exist.
                /// For example, files of 10 and 20 bytes where the first is already cached give 20.
                /// </summary>
                private Int64 GetModificationDownloadSize(Modification.Model.Modification moification, String cachePath)
                {
                    Int64 downloadSize = 0;
                    foreach (var package in moification.Package)
                    {
                        if (!Talritra.Storage.File.Exists(Talritra.Factory.Path.Combine(cachePath, package.Path)))
                        {
                            downloadSize += package.Size;
                        }
                    }
                    return downloadSize;
                }

                /// <summary>
                /// Takes over the source lists rather than copying them. values1's list gets
                /// values2's names appended, the download sizes of both are taken over, and both
                /// sources are cleared afterwards.
                /// </summary>
                public Int64 Concat(Value values1, Value values2)
                {
                    // When only one source has sizes, that very dictionary is adopted. When both
                    // do, values1's dictionary is reused and values2's entries are written into
                    // it, with a shared key taking values2's size: {A:10} and {A:0, B:5} give
                    // {A:0, B:5}.
                    this.DownloadSizes = values1.DownloadSizes ?? values2.DownloadSizes;
                    if (values1.DownloadSizes != null && values2.DownloadSizes != null)
                    {
                        foreach (var size in values2.DownloadSizes)
                        {
                            this.DownloadSizes[size.Key] = size.Value;
                        }
                    }
                    // values1's list is extended in place and adopted, so this ends up holding the
                    // same list object values1 had.
                    if (values1.Names != null)
                    {
                        if (values2.Names != null)
                        {
                            values1.Names.AddRange(values2.Names);
                            this.Names = values1.Names;
                        }
                        else
                        {
                            this.Names = values1.Names;
                        }
                    }
                    else
                    {
                        this.Names = values2.Names;
                    }
                    // Clear only nulls the sources' fields; the list and dictionary now referenced
                    // by this stay intact.
                    values1.Clear();
                    values2.Clear();

                    return this.Count;
                }
                /// <summary>
                /// Takes the other value's list and download sizes and clears the source.
                /// </summary>
                public Int64 Apply(Value values)
                {
                    this.Names = values.Names;
                    this.DownloadSizes = values.DownloadSizes;
                    values.Clear();
                    return this.Count;
                }
                /// <summary>
                /// Writes nothing for an empty bucket; otherwise it writes the title, the count and
                /// the names joined by "; ".
                /// </summary>
                public void Log(String title)
                {
                    if (this.Count > 0)
                    {
                        Logger.Log($"{title}={this.Count} {String.Join("; ", this.Names)}");
                    }
                }
            }
        }
    }
}
