/*
 * Exception for a URL or path that cannot be opened, carrying a localized message formatted with
 * the path.
 */
using System;

namespace Brivavel.Most.DarkFlat
{
    public class CannotOpenUrl: Exception
    {
        public CannotOpenUrl(string path, Exception innerException = null)
            : base(Talritra.Exception.Format("Most.Modifications.Url.Error.CannotOpen.Format", path), innerException)
        { }
    }
}
