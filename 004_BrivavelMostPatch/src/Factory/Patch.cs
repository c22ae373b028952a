using System.Xml.Linq;

namespace Brivavel.Most.Patch.Factory
{
    public static class Patch
    {
        /// <summary>
        /// Path is not set here, so error messages from this Patch carry an empty path until it is
        /// assigned.
        /// </summary>
        public static Model.Patch Generate(XElement root)
        {
            return new Model.Patch
            {
                Root = root
            };
        }
    }
}
