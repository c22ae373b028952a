/*
 * Gives each test its own folder under the system temp path, lets the test write files at relative
 * paths, and deletes the whole tree on Dispose.
 */
using System;
using System.IO;

namespace Brivavel.Most.Tests
{
    /// <summary>
    /// A folder of its own for one test, removed afterwards.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            // A GUID in "N" format makes the folder name unique, so parallel tests never share
            // one.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "most-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public string Write(string relativePath, string text)
        {
            string path = System.IO.Path.Combine(Path, relativePath);
            // Creates missing parent folders, so nested relative paths can be written directly.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            foreach (string file in Directory.GetFiles(Path, "*", SearchOption.AllDirectories))
            {
                // Attributes are reset first, so read-only files cannot make the recursive delete
                // fail.
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(Path, true);
        }
    }
}
