/*
 * Exception for a failed load of the configurations list; the raw reader logs it instead of
 * throwing it.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class LoadFailed : System.Exception
    {
        public LoadFailed(System.Exception innerException = null)
            : base(Exception.Message("Most.Configurations.Error.LoadFailed.Message"), innerException)
        { }
    }
}
