/*
 * Extracts a zip archive from From into To on a worker task, checking cancellation before each
 * entry and reporting progress after it. An entry whose resolved path falls outside To stops
 * extraction with an IOException. Any failure, cancellation included, is wrapped in
 * CannotUnpackFile, logged and rethrown, so the returned task faults. Entries extracted before the
 * failure stay on disk.
 */
using System;
using System.IO.Compression;
using System.Threading.Tasks;
using Brivavel.Most.Configuration.Storage.Raw;
using Talritra.Storage;
using Path = Talritra.Factory.Path;

namespace Brivavel.Most.Engine.Model
{
    public class Unpack : Transaction
    {
        public string From { get; set; }

        public string To { get; set; }

        public override Task Execute()
        {
            // The target folder is created before the task starts, so a failure here throws from
            // Execute itself rather than faulting the task.
            Brivavel.Most.Configuration.Storage.Raw.Storage.Cache.Folder.Create(To);

            return Task.Run(() =>
            {
                try
                {
                    Talritra.Logger.Log($"Unpack '{From}' to '{To}'");

                    long bytes = 0;

                    using (var archive = ZipFile.OpenRead(From))
                    {
                        // Each entry counts as an equal share of Size, whatever its real length.
                        // With integer division, Size 1000 and 3 entries give 333 per entry, so
                        // the last report is 999. An archive without entries reports nothing.
                        var size = Size / Math.Max(archive.Entries.Count, 1);
                        foreach (var entry in archive.Entries)
                        {
                            CancellationToken.ThrowIfCancellationRequested();

                            string fileName = Talritra.Factory.Path.Combine(To, entry.FullName);

                            // For example, with To C:\cache\pkg, an entry ..\x.txt resolves to
                            // C:\cache\x.txt, which lacks the C:\cache\pkg\ prefix, so extraction
                            // stops.
                            if (!IsInsideFolder(To, fileName))
                            {
                                throw new System.IO.IOException($"Entry '{entry.FullName}' is outside of '{To}'");
                            }

                            // An empty Name marks a directory entry, so only the folder is created
                            // and still counts one share of progress.
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                Talritra.Logger.Log($"Create '{fileName}'");
                                
                                Talritra.Storage.Folder.Create(fileName);

                                bytes += size;

                                OnProgressChanged(bytes, 0, Size);
                            }
                            else
                            {
                                Talritra.Logger.Log($"Unpack '{fileName}'");

                                // CreateDirectory is called with the entry's file path before
                                // extraction, because ExtractToFile needs the containing folder to
                                // exist.
                                Talritra.Storage.File.CreateDirectory(fileName);
                                
                                // true lets the entry overwrite a file already there.
                                entry.ExtractToFile(fileName, true);

                                bytes += size;

                                OnProgressChanged(bytes, 0, Size);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex = new CannotUnpackFile(From, To, ex);

                    Talritra.Logger.Log(ex);

                    throw (ex);
                }
            });
        }

        /// <summary>
        /// Compares full paths case-insensitively once the root ends with a separator, so a To of
        /// C:\a does not accept C:\ab\x. The second test accepts the root folder itself, whose full
        /// path lacks the separator. An empty folder stands for the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);

            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }

            var fullPath = System.IO.Path.GetFullPath(path);

            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(fullPath + System.IO.Path.DirectorySeparatorChar, root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
