/*
 * Exception for localizations that cannot be found under the given name, with a formatted message
 * and an optional inner cause.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class LocalizationsNotFound : System.Exception
    {
        public LocalizationsNotFound(string name, System.Exception innerException = null)
            : base(Exception.Format("Most.Configurations.Error.LocalizationNotFound.Format", name), innerException)
        { }
    }
}
