/*
 * A WebException whose localized message names the URL, wrapping the underlying error.
 */
namespace Talritra
{
    public class CannotDownloadFile : System.Net.WebException
    {
        public CannotDownloadFile(string url, System.Exception innerException)
            : base(Exception.Format("Talritra.Error.CannotDownloadFile.Format", url), innerException)
        {
        }
    }
}
