/*
 * Exception for a file whose stored version differs from the expected one; the message shows the
 * file name, the expected version and the actual version.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class VersionBroken : System.Exception
    {
        public VersionBroken(string fileName, string expectedVersion, string actualVersion, System.Exception innerException = null)
            : base(Exception.Format("Most.Configurations.Error.VersionBroken.Format", fileName, expectedVersion, actualVersion), innerException)
        { }
    }
}
