/*
 * Exception for a failed download from the given URL, with a message formatted from a key and the
 * URL.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class DownloadFailed : System.Exception
    {
        public DownloadFailed(string url, System.Exception innerException = null)
            : base(Exception.Format("Most.Configurations.Error.DownloadFailed.Format", url), innerException)
        { }
    }
}
