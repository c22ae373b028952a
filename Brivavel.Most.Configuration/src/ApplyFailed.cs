/*
 * Exception for a failed apply at the given URL, with a message formatted from a key and the URL.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class ApplyFailed : System.Exception
    {
        public ApplyFailed(string url, System.Exception innerException = null)
            : base(Exception.Format("Most.Configurations.Error.ApplyFailed.Format", url), innerException)
        { }
    }
}
