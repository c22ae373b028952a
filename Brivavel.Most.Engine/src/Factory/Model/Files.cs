/*
 * Lists every file under a folder of the configuration cache, walking subfolders recursively and
 * storing each path in normalized form. A folder's own files come before those of its subfolders.
 * An exception from Directory, such as for a missing folder, reaches the caller.
 */
using System;
using System.IO;
using Brivavel.Most.Configuration.Storage.Raw;
using Brivavel.Most.Engine.Model;
using Talritra;

namespace Brivavel.Most.Engine.Factory.Model
{
    public static class Files
    {
        public static Engine.Model.Files Generate(string subPath = null)
        {
            var files = new Engine.Model.Files();

            CollectFiles(Brivavel.Most.Configuration.Storage.Raw.Storage.Cache.Combine(subPath), files);
            
            return files;
        }

        /// <summary>
        /// Depth-first: the folder's files are added, then each subfolder is visited in the order
        /// Directory.GetDirectories returns.
        /// </summary>
        private static void CollectFiles(string path, Engine.Model.Files files)
        {
            foreach (var file in Directory.GetFiles(path))
            {
                files.Add(Talritra.Factory.Path.Normalize(file));
            }

            foreach (var dir in Directory.GetDirectories(path))
            {
                CollectFiles(dir, files);
            }
        }
    }
}
