/*
 * Holds a target file's path and parsed tree. Engine.Patch edits Original in place, and
 * Storage.Document.Save writes it back to Path.
 */
using System.Xml.Linq;

namespace Brivavel.Most.Patch.Model
{
    public class Document
    {
        public string Path { get; set; }
        public XDocument Original { get; set; }
    }
}
