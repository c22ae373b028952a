/*
 * Converts a stored list of files into the Files dictionary, and a dictionary back into a stored
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brivavel.Factory.Model
{
    public static class Files
    {
        /// <summary>
        /// No list gives an empty one.
        /// </summary>
        public static Brivavel.Model.Files Generate(List<Brivavel.Model.Raw.File> raw)
        {
            Brivavel.Model.Files files = new Brivavel.Model.Files();
            foreach (Brivavel.Model.Raw.File file in raw ?? Enumerable.Empty<Brivavel.Model.Raw.File>())
            {
                // Backslashes become '/' and the key ignores case, so "gui\A.txt" and "gui/a.txt"
                // share one entry and the later size wins.
                files[file.Name.Replace('\\', '/')] = file.Size;
            }
            return files;
        }

        /// <summary>
        /// No list gives null.
        /// </summary>
        public static List<Brivavel.Model.Raw.File> Generate(Brivavel.Model.Files model)
        {
            return model?.Select(file => new Brivavel.Model.Raw.File { Name = file.Key, Size = file.Value }).ToList();
        }
    }
}
