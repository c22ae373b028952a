using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Brivavel.Storage.Model.Raw
{
    public static class Files
    {
        /// <summary>
        /// Lists every file under the folder on disk, hidden ones included, each with its path
        /// relative to the folder; a missing folder gives an empty list.
        /// </summary>
        public static List<Brivavel.Model.Raw.File> Deserialize(string folderPath)
        {
            List<Brivavel.Model.Raw.File> files = new List<Brivavel.Model.Raw.File>();
            if (!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
            {
                string root = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                foreach (string path in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(path => path, System.StringComparer.Ordinal))
                {
                    files.Add(new Brivavel.Model.Raw.File
                    {
                        Name = path.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                        Size = new FileInfo(path).Length,
                    });
                }
            }
            return files;
        }
    }
}
