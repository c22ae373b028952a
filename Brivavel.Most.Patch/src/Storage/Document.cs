/*
 * Loads a target XML file into a Model.Document and writes its tree back to the same path, both
 * through Storage.XDocument. An empty encoding name on Load means the encoding is detected from
 * the file.
 */
using System.IO;
using Brivavel.Most.Patch.Factory;

namespace Brivavel.Most.Patch.Storage
{
    public static class Document
    {
        public static Model.Document Load(string path, string encodingName = null)
        {
            return Factory.Document.Generate(path, XDocument.Load(path, encodingName));
        }

        public static void Save(Model.Document document, string encodingName = null)
        {
            XDocument.Save(document.Original, document.Path, encodingName);
        }
    }
}
