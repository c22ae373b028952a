/*
 * Exception for a path that could not be restored; it derives from DirectoryNotFoundException, so
 * handlers for that type catch it too.
 */
using Talritra;
using System;
using System.IO;

namespace Brivavel.Most.Modification
{
    public class CannotRestore : DirectoryNotFoundException
    {
        public CannotRestore(String path, System.Exception exception) :
        base(Talritra.Exception.Format("Most.Modifications.Error.CannotRestore.Format", path), exception)
        { }
    }
}
