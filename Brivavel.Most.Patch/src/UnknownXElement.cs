using System.Collections.Generic;
using Talritra;

namespace Brivavel.Most.Patch
{
    /// <summary>
    /// Thrown by Model.Patch.XCommand for an unexpected command name. Its message is formatted from
    /// the key and path.
    /// </summary>
    public class UnknownXElement : KeyNotFoundException
    {
        public UnknownXElement(string key, string path, System.Exception innerException = null)
            : base(Exception.Format("Most.Patch.Error.UnknownXElement.Format", key, path), innerException)
        {
        }
    }
}
