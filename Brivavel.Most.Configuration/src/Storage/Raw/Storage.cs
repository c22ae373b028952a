/*
 * Builds every path used by the configuration storage from one settable root, and manages the
 * cache folder under it. The cache holds the technical files, the version folders, a Shared
 * folder, a lock file and a Videos folder, and there is a separate Upgrade folder beside the
 * cache. Paths are recomputed on every access, so changing Path moves everything. The File and
 * Folder helpers take cache-relative paths and hide only names listed as technical; Clear uses
 * both helpers to empty the cache while keeping technical folders.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Talritra;

namespace Brivavel.Most.Configuration.Storage.Raw
{
    public static class Storage
    {
        /// <summary>
        /// Path starts out empty, so every combined path begins with an empty root segment until a
        /// caller assigns Path.
        /// </summary>
        static Storage()
        {
            Path = string.Empty;
        }

        public static string Path { get; set; }

        /// <summary>
        /// Each overload puts Path in front of its segments. Cache and Upgrade build their paths on
        /// top of these overloads.
        /// </summary>
        public static string Combine(string path1) => Talritra.Factory.Path.Combine(Path, path1);
        public static string Combine(string path1, string path2) => Talritra.Factory.Path.Combine(Path, path1, path2);
        public static string Combine(string path1, string path2, string path3) => Talritra.Factory.Path.Combine(Path, path1, path2, path3);
        public static string Combine(string path1, string path2, string path3, string path4) => Talritra.Factory.Path.Combine(Path, path1, path2, path3, path4);
        public static string Combine(string path1, string path2, string path3, string path4, string path5) => Talritra.Factory.Path.Combine(Path, path1, path2, path3, path4, path5);
        public static string Combine(string path1, string path2, string path3, string path4, string path5, string path6) => Talritra.Factory.Path.Combine(Path, path1, path2, path3, path4, path5, path6);
        public static string Combine(string path1, string path2, string path3, string path4, string path5, string path6, string path7) => Talritra.Factory.Path.Combine(Path, path1, path2, path3, path4, path5, path6, path7);

        public static class Cache
        {
            public const string Name = ".Cache";

            /// <summary>
            /// This is the cache folder, ".Cache" under Path. Every relative path in File and
            /// Folder resolves against it.
            /// </summary>
            public static string Path => Storage.Combine(Name);

            public static string Combine(string path1) => Storage.Combine(Name, path1);
            public static string Combine(string path1, string path2) => Storage.Combine(Name, path1, path2);
            public static string Combine(string path1, string path2, string path3) => Storage.Combine(Name, path1, path2, path3);
            public static string Combine(string path1, string path2, string path3, string path4) => Storage.Combine(Name, path1, path2, path3, path4);
            public static string Combine(string path1, string path2, string path3, string path4, string path5) => Storage.Combine(Name, path1, path2, path3, path4, path5);
            public static string Combine(string path1, string path2, string path3, string path4, string path5, string path6) => Storage.Combine(Name, path1, path2, path3, path4, path5, path6);

            /// <summary>
            /// The cache is created first so that listing its files and subfolders never meets a
            /// missing folder. Top-level files are then removed, and after that the subfolders are
            /// cleared.
            /// </summary>
            public static void Clear()
            {
                Create();
                File.Clear();
                Folder.Clear();
            }

            /// <summary>
            /// With no argument, Folder.Create works on the cache folder itself. Because
            /// Path.GetFileName(null) is null and null is a technical folder, the cache folder is
            /// hidden when it is created.
            /// </summary>
            public static string Create() => Folder.Create();

            /// <summary>
            /// The lock is the presence of ".lock" in the cache. Lock returns false when the file
            /// already exists and otherwise returns the result of creating it. Unlock returns the
            /// result of removing it.
            /// </summary>
            public static class Locker
            {
                public const string Name = ".lock";

                public static bool IsLocked => File.Exists(Name);
                public static bool Lock() => !IsLocked && File.Create(Name);
                public static bool Unlock() => File.Remove(Name);
            }
            public static class Videos
            {
                public const string Name = "Videos";

                public static string Path => Talritra.Factory.Path.Combine(Cache.Path, Name);

                /// <summary>
                /// Returns the total byte length of all files under Videos, searching all
                /// subfolders. It returns 0 when the folder is missing or when any enumeration
                /// error occurs.
                /// </summary>
                public static long Size
                {
                    get
                    {
                        try
                        {
                            var directory = new DirectoryInfo(Path);
                            if (!directory.Exists)
                            {
                                return 0;
                            }

                            return directory.EnumerateFiles("*.*", SearchOption.AllDirectories).Sum(
                                f => f.Length);
                        }
                        catch
                        {
                            return 0;
                        }
                    }
                }

                public static void Init()
                {
                    // Directory.CreateDirectory does nothing when the folder already exists, so
                    // calling Init again has no effect.
                    Directory.CreateDirectory(Path);
                }

                /// <summary>
                /// Deletes the folder and everything in it. Any error, including a folder that does
                /// not exist, is swallowed.
                /// </summary>
                public static void Purge()
                {
                    try
                    {
                        Directory.Delete(Path, true);
                    }
                    catch
                    {
                    }
                }
            }

            public static class File
            {
                /// <summary>
                /// Lists the names of the five files written by the raw serializers. Hide acts only
                /// on these names, and Folder.Clear deletes only these names from technical
                /// folders.
                /// </summary>
                public static HashSet<string> TechnicalFiles = new HashSet<string>
                {
                    Configurations.FileName,
                    Configuration.FileName,
                    Localizations.FileName,
                    Transactions.FileName,
                    Additions.FileName
                };

                public static string AbsolutePath(string relativePath) => Cache.Combine(relativePath);

                /// <summary>
                /// The cache root is ensured first, and then the parent folders of the file.
                /// Callers use the returned value as the file path to open for writing.
                /// </summary>
                public static string CreateDirectory(string relativePath)
                {
                    Cache.Create();
                    return Talritra.Storage.File.CreateDirectory(AbsolutePath(relativePath));
                }

                public static bool Exists(string relativePath) => Talritra.Storage.File.Exists(AbsolutePath(relativePath));

                /// <summary>
                /// Directory.GetFiles returns absolute paths, so only the file name is passed to
                /// Remove, which roots it under the cache again. Only the cache's top-level files
                /// are affected.
                /// </summary>
                public static void Clear()
                {
                    foreach (var file in Directory.GetFiles(Cache.Path))
                    {
                        Remove(System.IO.Path.GetFileName(file));
                    }
                }

                public static bool Create(string relativePath) => Talritra.Storage.File.Create(AbsolutePath(relativePath));

                public static bool Remove(string relativePath) => Talritra.Storage.File.Remove(AbsolutePath(relativePath));

                public static void Hide(string relativePath)
                {
                    // The check uses only the file-name part, so "1.0/.Additions" counts as
                    // technical while any other name is left visible.
                    if (IsTechnical(relativePath))
                    {
                        Talritra.Storage.File.Hide(AbsolutePath(relativePath));
                    }
                }

                public static bool IsTechnical(string relativePath) =>
                    TechnicalFiles.Contains(System.IO.Path.GetFileName(relativePath));
            }

            public static class Folder
            {
                /// <summary>
                /// null stands for the cache folder itself, since Path.GetFileName(null) returns
                /// null. Shared is the only named technical folder.
                /// </summary>
                private static HashSet<string> TechnicalFolders = new HashSet<string>
                {
                    null,
                    Shared.Name
                };

                public static bool IsTechnical(string relativePath) =>
                    TechnicalFolders.Contains(System.IO.Path.GetFileName(relativePath));

                public static string AbsolutePath(string relativePath) => Cache.Combine(relativePath);

                public static bool Exists(string relativePath = null) => Talritra.Storage.Folder.Exists(AbsolutePath(relativePath));

                /// <summary>
                /// Example: ".Cache/1.0" is deleted with all its content. In ".Cache/Shared", only
                /// the five technical files are deleted and any other content is kept.
                /// </summary>
                public static void Clear()
                {
                    foreach (var directory in System.IO.Directory.GetDirectories(Cache.Path))
                    {
                        var relativePath = System.IO.Path.GetFileName(directory);
                        if (IsTechnical(relativePath))
                        {
                            foreach (var file in File.TechnicalFiles)
                            {
                                File.Remove(Talritra.Factory.Path.Combine(relativePath, file));
                            }
                        }
                        else
                        {
                            Remove(relativePath);
                        }
                    }
                }

                /// <summary>
                /// Creates and hides the folder only when it does not exist yet, and returns its
                /// absolute path in both cases.
                /// </summary>
                public static string Create(string relativePath = null)
                {
                    if (!Exists(relativePath))
                    {
                        Talritra.Storage.Folder.Create(AbsolutePath(relativePath));
                        Hide(relativePath);
                    }

                    return AbsolutePath(relativePath);
                }

                public static void Remove(string relativePath = null) => Talritra.Storage.Folder.Remove(AbsolutePath(relativePath));

                public static void Hide(string relativePath = null)
                {
                    if (IsTechnical(relativePath))
                    {
                        Talritra.Storage.Folder.Hide(AbsolutePath(relativePath));
                    }
                }
            }

            public static class Shared
            {
                public const string Name = "Shared";
            }
        }

        /// <summary>
        /// The ".Upgrade" folder sits beside the cache under Path rather than inside it.
        /// </summary>
        public static class Upgrade
        {
            public const string Name = ".Upgrade";

            public static string Path => Combine();

            /// <summary>
            /// A failed removal is logged as CannotDeleteFolder and is not rethrown.
            /// </summary>
            public static void Clear()
            {
                try
                {
                    Talritra.Storage.Folder.Remove(Path);
                }
                catch (System.Exception exception)
                {
                    Logger.Log(new Talritra.CannotDeleteFolder(Path, exception));
                }
            }

            public static string Combine()
            {
                return Storage.Combine(Name);
            }

            public static string Combine(string path1)
            {
                return Storage.Combine(Name, path1);
            }
        }
    }
}
