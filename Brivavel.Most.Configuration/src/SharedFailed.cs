/*
 * Exception for a failure in shared handling, with a fixed keyed message and an optional inner
 * cause.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class SharedFailed : System.Exception
    {
        public SharedFailed(System.Exception innerException = null)
            : base(Exception.Message("Most.Configurations.Error.SharedFailed.Message"), innerException)
        { }
    }
}
