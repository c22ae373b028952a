/*
 * Ordered list of Patch entries from one patch file, with that file's encoding name, path and
 * parsed tree kept alongside.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Talritra;

namespace Brivavel.Most.Patch.Model
{
    public class Patches : List<Patch>
    {
        public const string XDocumentsName = "XDocuments";
        public const string XDocumentName = "XDocument";

        public string Encoding { get; set; }
        public string Path { get; set; }
        public XDocument Original { get; set; }
    }
}
