/*
 * File operations that run each disk change through Folder.Change, so a refused access surfaces as
 * AccessDenied with the path. Writing operations first create the parent folder, and operations
 * that replace a file remove the target before putting the new one there.
 */
using System.IO;

namespace Talritra.Storage
{
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static long Size(string path)
        {
            return new FileInfo(path).Length;
        }

        public static void Hide(string path)
        {
            Folder.Change(path, () => System.IO.File.SetAttributes(path, System.IO.File.GetAttributes(path) | FileAttributes.Hidden));
        }

        /// <summary>
        /// Creates the folder that holds the file and gives the file's path back.
        /// </summary>
        public static string CreateDirectory(string path)
        {
            // GetFullPath comes first because a bare name such as "a.txt" would otherwise give an
            // empty folder name; this way it gives the current folder.
            Folder.Create(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
            return path;
        }

        public static bool Create(string path)
        {
            CreateDirectory(path);
            // OpenOrCreate keeps an existing file's content, and disposing at once leaves the file
            // closed.
            Folder.Change(path, () => System.IO.File.Open(path, FileMode.OpenOrCreate).Dispose());
            return Exists(path);
        }

        /// <summary>
        /// Gives false when there was no file to remove.
        /// </summary>
        public static bool Remove(string path)
        {
            if (!Exists(path))
            {
                return false;
            }
            Folder.Change(path, () =>
            {
                // Resetting the attributes first lets a read-only file be deleted, since Delete
                // refuses one.
                System.IO.File.SetAttributes(path, FileAttributes.Normal);
                System.IO.File.Delete(path);
            });
            return true;
        }

        public static void Copy(string from, string to)
        {
            CreateDirectory(to);
            // File.Copy here does not overwrite, so an existing target is removed first.
            Remove(to);
            Folder.Change(to, () => System.IO.File.Copy(from, to));
        }

        public static void Move(string from, string to, string logMessage)
        {
            Logger.Log(logMessage);
            CreateDirectory(to);
            Rename(from, to);
        }

        /// <summary>
        /// Replaces the target when it exists.
        /// </summary>
        public static void Rename(string from, string to)
        {
            // File.Move fails when the target exists, so the target is removed first.
            Remove(to);
            Folder.Change(to, () => System.IO.File.Move(from, to));
        }
    }
}
