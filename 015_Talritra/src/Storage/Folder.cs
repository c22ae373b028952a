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
            Directory.CreateDirectory(path);
        }

        public static void Hide(string path)
        {
            DirectoryInfo folder = new DirectoryInfo(path);
            folder.Attributes |= FileAttributes.Hidden;
        }

        public static void Remove(string path)
        {
            if (Exists(path))
            {
                Clear(path);
                Directory.Delete(path, true);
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
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                File.Remove(file);
            }
            foreach (string folder in Directory.GetDirectories(path))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
