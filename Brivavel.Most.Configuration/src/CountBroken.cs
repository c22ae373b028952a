/*
 * Exception for a file whose entry count differs from the expected one; the message carries the
 * file name, the expected count and the actual count.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class CountBroken : System.Exception
    {
        public CountBroken(string fileName, int expectedCount, int actualCount, System.Exception innerException = null)
            : base(Exception.Format("Most.Configurations.Error.NumbersBroken.Format", fileName, expectedCount, actualCount), innerException)
        { }
    }
}
