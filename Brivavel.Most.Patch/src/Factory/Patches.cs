/*
 * Builds the Model.Patches list for a loaded patch file. The list keeps the document's encoding,
 * path and tree, and each XDocument entry becomes one Patch through Patch.Generate, in document
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Brivavel.Most.Patch.Model;
using Talritra;

namespace Brivavel.Most.Patch.Factory
{
    public static class Patches
    {
        public static Model.Patches Generate(string path, XDocument document)
        {
            Model.Patches patches = new Model.Patches
            {
                Encoding = Encoder.Name.Select(document),
                Path = path,
                Original = document,
            };
            foreach (XElement element in Select(path, document))
            {
                patches.Add(Patch.Generate(element, path));
            }
            return patches;
        }

        private static IEnumerable<XElement> Select(string path, XDocument document)
        {
            // Evaluated from the document node, this path matches XDocument children of a root
            // element named XDocuments. A file with none throws XElementsNotFound.
            string name = Model.Patches.XDocumentsName + "/" + Model.Patches.XDocumentName;
            IEnumerable<XElement> elements = document.XPathSelectElements(name);
            int count = elements?.Count() ?? 0;
            if (count == 0)
            {
                throw new XElementsNotFound(name, path);
            }
            return elements;
        }
    }
}
