/*
 * Exception for a path that could not be installed, its message formatted from a key and the path.
 */
using Talritra;
using System;

namespace Brivavel.Most.Modification
{
    public class CannotInstall : System.Exception
    {
        public CannotInstall(String path, System.Exception? innerException = null) :
        base(Talritra.Exception.Format("Most.Modifications.Error.CannotInstall.Format", path), innerException)
        { }
    }
}
