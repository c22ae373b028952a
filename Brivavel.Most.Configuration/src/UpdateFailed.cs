/*
 * Exception for a failed configuration update, with a fixed keyed message and an optional inner
 * cause.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class UpdateFailed : System.Exception
    {
        public UpdateFailed(System.Exception innerException = null)
            : base(Exception.Message("Most.Configurations.Error.UpdateFailed.Message"), innerException)
        { }
    }
}
