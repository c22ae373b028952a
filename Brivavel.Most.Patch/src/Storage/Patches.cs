/*
 * Reads a patch file, with its encoding detected from the file itself, and builds the Patches list
 * from it.
 */
using System.Xml;
using System.Xml.Linq;
using Brivavel.Most.Patch.Factory;
using Talritra;

namespace Brivavel.Most.Patch.Storage
{
    public static class Patches
    {
        public static Model.Patches Load(string path)
        {
            return Factory.Patches.Generate(path, XDocument.Load(path));
        }
    }
}
