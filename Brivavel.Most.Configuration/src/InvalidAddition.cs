/*
 * Exception for an addition that names an item the configuration lacks; the message shows the
 * version, the additions file name and that name.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class InvalidAddition : System.Exception
    {
        public InvalidAddition(string version, string name, System.Exception innerException = null)
            : base(Exception.Format("Most.Configurations.Error.InvalidAddition.Format", version, Storage.Raw.Additions.FileName, name), innerException)
        { }
    }
}
