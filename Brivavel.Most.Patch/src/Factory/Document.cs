/*
 * Wraps a file path and its parsed XML tree into a Model.Document without reading or checking
 * either.
 */
using System.Xml.Linq;
using Brivavel.Most.Patch.Model;

namespace Brivavel.Most.Patch.Factory
{
    public static class Document
    {
        public static Model.Document Generate(string path, XDocument original)
        {
            return new Model.Document
            {
                Path = path,
                Original = original
            };
        }
    }
}
