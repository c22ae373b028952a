/*
 * Builds a Model.Patch from a parsed root element and a path, setting only those two properties.
 */
using System.Xml.Linq;

namespace Brivavel.Most.Patch.Factory
{
    public static class Patch
    {
        public static Model.Patch Generate(XElement root, string path)
        {
            return new Model.Patch
            {
                Root = root,
                Path = path
            };
        }
    }
}
