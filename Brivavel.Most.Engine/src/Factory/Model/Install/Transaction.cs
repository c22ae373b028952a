/*
 * Turns the package files, patches and additions of the enabled modifications into install
 * transactions, appended to a list the caller owns. For each package file the code adds a cache
 * download and then an unpack into a mods or res_mods folder. A patch adds a download followed by
 * a patch step. Additions add at most one copy. Download and unpack skip any path that already has
 * a transaction of the same kind in the list, so a file shared by several modifications is only
 * fetched and unpacked once.
 */
using Brivavel.Most.Modification.Model;
using Talritra;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TalritraStorage = Talritra.Storage;

namespace Brivavel.Most.Engine.Factory.Model.Install
{
    public static class Transaction
    {
        public static class Package
        {
            /// <summary>
            /// A null or empty package adds nothing. For each file, the load is appended before the
            /// unpack, so a file is downloaded before it is extracted.
            /// </summary>
            public static void Generate(string url, string cachePath, string modsPath, string resModsPath, string modificationName, Brivavel.Most.Modification.Model.Modification.Files package, Engine.Model.Transactions transactions, CancellationToken cancellationToken)
            {
                if (package != null && package.Count > 0)
                {
                    foreach (var file in package)
                    {
                        Download.Generate(url, cachePath, modificationName, file, transactions, cancellationToken);
                        Unpack.Generate(cachePath, modsPath, resModsPath, modificationName, file, transactions, cancellationToken);
                    }
                }
            }
        }

        public static class Download
        {
            public static void Generate(string url, string cachePath, string modificationName, Brivavel.Most.Modification.Model.Modification.File file, Engine.Model.Transactions transactions, CancellationToken cancellationToken)
            {
                // Unlike Unpack, a null file is tolerated here, and a file without a path is
                // ignored.
                if (string.IsNullOrEmpty(file?.Path) == false)
                {
                    string path = Talritra.Factory.Path.Combine(cachePath, file.Path);
                    // Deduplication only looks at existing Load transactions whose target cache
                    // path is the same.
                    if (transactions.Any(A => A.GetType().Equals(typeof(Brivavel.Most.Engine.Model.Load)) && A.Path == path) == false)
                    {
                        long size = file.Size;
                        // A file that already exists in the cache is not downloaded again, even if
                        // its size differs.
                        if (TalritraStorage.File.Exists(path))
                        {                            
                            Logger.Log($"Skip load '{path}'");
                            return;
                        }
                        // This rebinds only the local parameter. The result is the base URL plus
                        // the file's relative path, built once per call.
                        url = Talritra.Factory.Path.Combine(url, file.Path);

                        // Id -1 marks a load that doesn't come from a raw transaction. A size of
                        // zero or less becomes 1 inside Load.Generate.
                        var transaction = Engine.Factory.Model.Transaction.Load.Generate(url, -1, path, size, modificationName, cancellationToken);
                        transactions.Append(transaction);
                    }
                    else
                    {
                        Logger.Log($"Skip load '{path}'");
                    }
                }
            }
        }

        public static class Unpack
        {
            public static void Generate(string cachePath, string modsPath, string resModsPath, string modificationName, Brivavel.Most.Modification.Model.Modification.File file, Engine.Model.Transactions transactions, CancellationToken cancellationToken)
            {
                if (string.IsNullOrEmpty(file.Path))
                {
                    return;
                }
                string from = Talritra.Factory.Path.Combine(cachePath, file.Path);
                // Unpack transactions store their source as From, and deduplication compares on
                // that. An archive already queued by another modification is skipped.
                if (transactions.Any(A => A.GetType().Equals(typeof(Brivavel.Most.Engine.Model.Unpack)) && ((Brivavel.Most.Engine.Model.Unpack)A).From == from) == false)
                {
                    string path = "";
                    // The two "outside version folder" destinations unpack into the parent
                    // directory of modsPath or resModsPath. Any unrecognised destination falls
                    // back to resModsPath.
                    if (file.Destination == TransactionDestination.mods_outside_version_folder)
                    {
                        path = Talritra.Factory.Path.Normalize(Directory.GetParent(modsPath).FullName);
                    }
                    else if (file.Destination == TransactionDestination.mods_version_folder)
                    {
                        path = Talritra.Factory.Path.Normalize(modsPath);                        
                    }
                    else if (file.Destination == TransactionDestination.res_mods_outside_version_folder)
                    {
                        path = Talritra.Factory.Path.Normalize(Directory.GetParent(resModsPath).FullName);                        
                    }
                    else if (file.Destination == TransactionDestination.res_mods_version_folder)
                    {
                        path = Talritra.Factory.Path.Normalize(resModsPath);                        
                    }
                    else
                    {
                        path = Talritra.Factory.Path.Normalize(resModsPath);
                    }

                    var transaction = Engine.Factory.Model.Transaction.Unpack.Generate(from, path, file.Size, modificationName, cancellationToken);
                    transactions.Append(transaction);
                }
                else
                {
                    Logger.Log($"Skip unpack '{from}'");
                }
            }
        }

        public static class Patch
        {
            public static void Generate(string url, string cachePath, string clientPath, string modsPath, string modificationName, Brivavel.Most.Modification.Model.Modification.File patch, Engine.Model.Transactions transactions, CancellationToken cancellationToken)
            {
                // The patch archive is queued for download first, through the same cache-aware
                // path. The PatchUp transaction is appended even when the download was skipped
                // because the file is already cached.
                if (string.IsNullOrEmpty(patch.Path) == false)
                {
                    Download.Generate(url, cachePath, modificationName, patch, transactions, cancellationToken);
                    var patchPath = Talritra.Factory.Path.Combine(cachePath, patch.Path);
                    var transaction = Engine.Factory.Model.Transaction.Patch.Generate(cachePath, clientPath, modsPath, patchPath, patch.Size, modificationName, cancellationToken);
                    transactions.Append(transaction);
                }
            }
        }

        public static class Additions
        {
            /// <summary>
            /// Used as the modification name on the copy transaction, so the copy is attributed to
            /// additions and not to a single modification.
            /// </summary>
            private const string Name = "Additions";
            public static void Generate(string url, string cachePath, string clientPath, Configuration.Model.Additions additions, Dictionary<string, Brivavel.Most.Modification.Model.Modification> modifications, Engine.Model.Transactions transactions, CancellationToken cancellationToken)
            {
                if (additions != null)
                {
                    // Only names that appear in both CompleteSet and the enabled modifications
                    // count. For example, CompleteSet {A,B,C} with enabled {A,C,D} gives {A,C}.
                    var intersect = new HashSet<string>(additions.CompleteSet.Intersect(modifications.Keys));
                    foreach (var item in additions.Values)
                    {
                        // The match must be exact. With {A,C}, an item listing {A,C} matches,
                        // while {A} or {A,B,C} do not.
                        if (item.ModificationNames.SetEquals(intersect) == true)
                        {
                            var from = Talritra.Factory.Path.Combine(cachePath, item.From);
                            var to = Talritra.Factory.Path.Combine(clientPath, item.To);
                            // Id 0 and size 0 are passed. Copy.Generate raises the size to 1.
                            var transaction = Engine.Factory.Model.Transaction.Copy.Generate(from, to, 0, 0, Name, cancellationToken);
                            transactions.Append(transaction);
                            Logger.Log($"Addition: '{item.From}'");
                            // Only the first matching item is applied, so at most one addition is
                            // copied.
                            break;
                        }
                    }
                }
            }
        }
    }
}
