/*
 * Folder operations, with Change turning UnauthorizedAccessException into AccessDenied carrying
 * the path. Remove empties a folder through Clear before deleting it, so every file has its
 * attributes reset by File.Remove first.
 */
using System.IO;

namespace Talritra.Storage
{
    public static class Folder
    {
        public static bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public static void Create(string path)
        {
            Change(path, () => Directory.CreateDirectory(path));
        }

        public static void Hide(string path)
        {
            DirectoryInfo folder = new DirectoryInfo(path);
            Change(path, () => folder.Attributes |= FileAttributes.Hidden);
        }

        public static void Remove(string path)
        {
            if (Exists(path))
            {
                Clear(path);
                Change(path, () => Directory.Delete(path, true));
            }
        }

        /// <summary>
        /// Empties the folder and keeps it.
        /// </summary>
        public static void Clear(string path)
        {
            if (!Exists(path))
            {
                return;
            }
            // Files in every subfolder go one at a time, so read-only ones are handled. After
            // that, each top-level subfolder holds only folders and is deleted recursively.
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                File.Remove(file);
            }
            foreach (string folder in Directory.GetDirectories(path))
            {
                Change(folder, () => Directory.Delete(folder, true));
            }
        }

        /// <summary>
        /// Makes a change on disk; where the system refuses access, it leaves as AccessDenied
        /// with the path, as the installer expects.
        /// </summary>
        internal static void Change(string path, System.Action change)
        {
            try
            {
                change();
            }
            catch (System.UnauthorizedAccessException exception)
            {
                // Any other exception passes through unchanged.
                throw new AccessDenied(path, exception);
            }
        }
    }
}
