using System.Collections.Generic;
using Talritra;

namespace Brivavel.Most.Patch
{
    /// <summary>
    /// Thrown when a required attribute or XPath match is absent. Its message is formatted from the
    /// key and path.
    /// </summary>
    public class XElementsNotFound : KeyNotFoundException
    {
        public XElementsNotFound(string key, string path, System.Exception innerException = null)
            : base(Exception.Format("Most.Patch.Error.XElementsNotFound.Format", key, path), innerException)
        {
        }
    }
}
