using System.Collections.Generic;
using Talritra;

namespace Brivavel.Most.Patch
{
    /// <summary>
    /// Thrown when an XPath matches more than one element. Its message is formatted from the count,
    /// key and path.
    /// </summary>
    public class XElementsToMany : KeyNotFoundException
    {
        public XElementsToMany(string key, int count, string path, System.Exception innerException = null)
            : base(Exception.Format("Most.Patch.Error.XElementsToMany.Format", count, key, path), innerException)
        {
        }
    }
}
