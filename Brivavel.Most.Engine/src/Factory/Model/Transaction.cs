/*
 * Maps raw transactions to engine transactions (load, copy, move, remove, unpack, patch, download
 * of upgrades and index files) while keeping a file tracker up to date. Generate dispatches on the
 * raw transaction's runtime type to one of four handlers. Each handler checks the tracker for the
 * cache path under the set's version or its From version, picks an action, and records the result
 * with files.Add or files.Remove. Copy and Move fall back to Load when the source file isn't
 * tracked, and Move and Load can turn into Remove. The tracker state therefore decides which
 * transaction a raw entry produces.
 */
using Brivavel.Most.Configuration.Storage.Raw;
using Brivavel.Most.Web;
using System;
using System.Collections.Generic;
using System.Threading;
using Raw = Brivavel.Most.Configuration.Model.Raw;
using TransactionId = Brivavel.Most.Configuration.Factory.Transaction.Id;


namespace Brivavel.Most.Engine.Factory.Model
{
    using Storage = Brivavel.Most.Configuration.Storage.Raw.Storage;

    public static class Transaction
    {
        /// <summary>
        /// The lookup uses the exact runtime type. A raw type not listed here makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, GeneratorHandler> Generator = new Dictionary<Type, GeneratorHandler>
        {
            { typeof(Raw.Transaction.Copy), Copy.Generate },
            { typeof(Raw.Transaction.Load), Load.Generate },
            { typeof(Raw.Transaction.Move), Move.Generate },
            { typeof(Raw.Transaction.Remove), Remove.Generate }
        };

        public static Engine.Model.Transactions Generate(Engine.Model.Files files, Raw.Transactions rawTransactions, Raw.Transaction.Transaction rawTransaction, string modificationName, CancellationToken cancellationToken)
        {
            return 
                Generator[rawTransaction.GetType()](files, rawTransactions, rawTransaction, modificationName, cancellationToken);
        }

        private delegate Engine.Model.Transactions GeneratorHandler(Engine.Model.Files files, Raw.Transactions rawTransactions, Raw.Transaction.Transaction rawTransaction, string modificationName, CancellationToken cancellationToken);

        public static class Load
        {
            /// <summary>
            /// A raw transaction that isn't a Load gives a null result, as does a non-required file
            /// that isn't tracked.
            /// </summary>
            public static Engine.Model.Transactions Generate(Engine.Model.Files files, Raw.Transactions rawTransactions, Raw.Transaction.Transaction rawTransaction, string modificationName, CancellationToken cancellationToken)
            {
                Engine.Model.Transactions Result = null;
                var load = rawTransaction as Raw.Transaction.Load;
                if (load != null)
                {
                    var path = Storage.Cache.Combine(rawTransactions.Version, rawTransaction.Path);
                    if (load.IsRequired)
                    {
                        // A required file is loaded when it isn't tracked yet, or when it is
                        // tracked but not protected. Only a protected file already present is kept
                        // as is.
                        if (files.Contains(path) == false || load.IsProtected == false)
                        {
                            var url = Brivavel.Most.Web.Host.Combine(rawTransactions.Version, rawTransaction.Path);
                            var id = TransactionId.Generate(rawTransaction.Id);
                            var size = rawTransaction.Size;
                            var transaction = Generate(url, id, path, size, modificationName, cancellationToken);
                            files.Add(transaction);
                            Result = new Engine.Model.Transactions(transaction);
                        }
                    }
                    else
                        if (files.Contains(path))
                    {
                            Result = Remove.Generate(files,rawTransactions,rawTransaction, modificationName, cancellationToken);
                    }
                }
                return Result;
            }

            /// <summary>
            /// An empty path gives null. A size of zero or less is raised to 1, so a size of 0
            /// yields Size 1 and DownloadSize 1. The whole size counts as download volume.
            /// </summary>
            public static Engine.Model.Transaction Generate(string url, int id, string path, long size, string modificationName, CancellationToken cancellationToken)
            {
                Engine.Model.Transaction result = null;
                if (string.IsNullOrEmpty(path) == false)
                {
                    if(size <= 0)
                    {
                        size = 1;
                    }
                    result = new Engine.Model.Load
                    {
                        ModificationName = modificationName,
                        Url = url,
                        Id = id,
                        Path = path,
                        Size = size,
                        DownloadSize = size,
                        CancellationToken = cancellationToken
                    };
                }
                return result;
            }
        }

        public static class Copy
        {
            /// <summary>
            /// The source is the path under the previous version (From). If it is tracked, the file
            /// is copied into the new version's cache path. Otherwise the same raw entry is sent to
            /// Load.Generate.
            /// </summary>
            public static Engine.Model.Transactions Generate(Engine.Model.Files files, Raw.Transactions rawTransactions, Raw.Transaction.Transaction rawTransaction, string modificationName, CancellationToken cancellationToken)
            {
                Engine.Model.Transactions Result = null;
                var from = Storage.Cache.Combine(rawTransactions.From, rawTransaction.Path);
                if (files.Contains(from))
                {
                    var to = Storage.Cache.Combine(rawTransactions.Version, rawTransaction.Path);
                    var id = TransactionId.Generate(rawTransaction.Id);
                    var size = rawTransaction.Size;
                    var transaction = Generate(from, to, id, size, modificationName, cancellationToken);
                    files.Add(transaction);
                    Result = new Engine.Model.Transactions(transaction);
                }
                else
                {
                    Result = Load.Generate(files, rawTransactions, rawTransaction, modificationName, cancellationToken);
                }
                return Result;
            }

            /// <summary>
            /// DownloadSize is 0 because a copy needs no network transfer. The size is clamped to
            /// at least 1.
            /// </summary>
            public static Engine.Model.Transaction Generate(string from, string to, int id, long size, string modificationName, CancellationToken cancellationToken)
            {
                return new Engine.Model.Copy
                {
                    ModificationName = modificationName,
                    From = from,
                    Path = to,
                    Id = id,
                    Size = size > 0 ? size : 1,
                    DownloadSize = 0,
                    CancellationToken = cancellationToken
                };
            }
        }

        public static class Move
        {
            public static Engine.Model.Transactions Generate(Engine.Model.Files files, Raw.Transactions rawTransactions, Raw.Transaction.Transaction rawTransaction, string modificationName, CancellationToken cancellationToken)
            {
                Engine.Model.Transactions Result = null;
                var from = Storage.Cache.Combine(rawTransactions.From, rawTransaction.Path);
                // The file is moved only if it exists under the From version. Otherwise this falls
                // back to loading it into the new version.
                if (files.Contains(from))
                {
                    // IsRequired is read by casting the raw entry to the raw Load type.
                    if((rawTransaction as Raw.Transaction.Load).IsRequired)
                    {
                        var to = Storage.Cache.Combine(rawTransactions.Version, rawTransaction.Path);
                        var id = TransactionId.Generate(rawTransaction.Id);
                        var size = rawTransaction.Size;
                        var transaction = Generate(from, to, id, size, modificationName, cancellationToken);
                        // The old path is dropped and the new one added, so the tracker reflects
                        // the move.
                        files.Remove(from);
                        files.Add(transaction);
                        Result = new Engine.Model.Transactions(transaction);
                    }
                    else
                    {
                        // For a file that is not required, removals are queued for both the new
                        // version's path and, through a temporary set whose Version is From, the
                        // old version's path. Each removal only happens if the tracker has that
                        // path.
                        Result = Remove.Generate(files, rawTransactions, rawTransaction, modificationName, cancellationToken);
                        var transactions = new Raw.Transactions
                        {
                            Version = rawTransactions.From
                        };
                        Result.Append(Remove.Generate(files, transactions, rawTransaction, modificationName, cancellationToken));
                    }

                }
                else
                {
                    Result = Load.Generate(files, rawTransactions, rawTransaction, modificationName, cancellationToken);
                }
                return Result;
            }

            public static Engine.Model.Transaction Generate(string from, string to, int id, long size, string modificationName, CancellationToken cancellationToken)
            {
                return new Engine.Model.Move
                {
                    ModificationName = modificationName,
                    From = from,
                    Path = to,
                    Id = id,
                    Size = size > 0 ? size : 1,
                    DownloadSize = 0,
                    CancellationToken = cancellationToken
                };
            }
        }

        public static class Remove
        {
            /// <summary>
            /// Size and DownloadSize are 0, since a removal transfers no data.
            /// </summary>
            public static Engine.Model.Transaction Generate(string modificationName, string path, int id, CancellationToken cancellationToken)
            {
                return new Engine.Model.Remove
                {
                    ModificationName = modificationName,
                    Path = path,
                    Id = id,
                    Size = 0,
                    DownloadSize = 0,
                    CancellationToken = cancellationToken
                };
            }

            public static Engine.Model.Transactions Generate(Engine.Model.Files files, Raw.Transactions rawTransactions, Raw.Transaction.Transaction rawTransaction, string modificationName, CancellationToken cancellationToken)
            {
                Engine.Model.Transaction result = null;
                var path = Storage.Cache.Combine(rawTransactions.Version, rawTransaction.Path);
                // Untracked paths produce no removal. The null result is still wrapped in a
                // Transactions instance.
                if (files.Contains(path))
                {
                    var id = TransactionId.Generate(rawTransaction.Id);
                    result = Generate(modificationName, path, id, cancellationToken);
                    // The tracker is updated immediately, so later entries in the same pass no
                    // longer see the file.
                    files.Remove(result);
                }
                return new Engine.Model.Transactions(result);
            }

        }

        public static class Unpack
        {
            /// <summary>
            /// Path is set to the archive path (from). This lets the install code detect duplicate
            /// unpacks of the same archive. The size is passed through without clamping.
            /// </summary>
            public static Engine.Model.Transaction Generate(string from, string to, long size, string modificationName, CancellationToken cancellationToken)
            {
                return new Engine.Model.Unpack
                {
                    ModificationName = modificationName,
                    From = from,
                    To = to,
                    Path = from,
                    Size = size,
                    DownloadSize = 0,
                    CancellationToken = cancellationToken
                };
            }
        }

        public static class Patch
        {
            public static Engine.Model.Transaction Generate(string cachePath, string clientPath, string modsPath, string patch, long size, string modificationName, CancellationToken cancellationToken)
            {
                return new Engine.Model.PatchUp
                {
                    ModificationName = modificationName,
                    CachePath = cachePath,
                    ClientPath = clientPath,
                    ModsPath = modsPath,
                    Path = patch,
                    Size = size,
                    DownloadSize = 0,
                    CancellationToken = cancellationToken
                };
            }
        }

        public static class Upgrade
        {
            /// <summary>
            /// Id 0, and the modification name is the target file's name. For example, path
            /// ".../Tool.exe" gives "Tool.exe".
            /// </summary>
            public static Engine.Model.Transaction Generate(string url, long size, string path, CancellationToken cancellationToken)
            {
                return Load.Generate(url, 0, path, size, System.IO.Path.GetFileName(path), cancellationToken);
            }
        }

        public static class File
        {
            public static class Configurations
            {
                public static Engine.Model.Transaction Generate(CancellationToken cancellationToken)
                {
                    var url = Brivavel.Most.Web.Host.Combine(".Configurations");
                    var path = Storage.Cache.Combine(".Configurations");
                    // The configurations index sits at the cache root and uses the same relative
                    // path on the host. The size is fixed at 1 and there is no modification name.
                    return Load.Generate(url, 0, path, 1, null, cancellationToken);
                }
            }

            public static class Transactions
            {
                public static Engine.Model.Transaction Generate(string version, CancellationToken cancellationToken)
                {
                    // The per-version transaction index lives at "<version>/.Transactions", both
                    // on the host and in the cache.
                    var relative = Talritra.Factory.Path.Combine(version, ".Transactions");
                    var url = Host.Combine(relative);
                    var path = Storage.Cache.Combine(relative);
                    return Load.Generate(url, 0, path, 1, null, cancellationToken);
                }
            }
        }
    }
}
