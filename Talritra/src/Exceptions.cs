/*
 * IO errors for a file that could not be read or saved. Each fills its localized message format
 * with the path and keeps the underlying cause as the inner exception.
 */
namespace Talritra
{
    public class CannotLoadFile : System.IO.IOException
    {
        public CannotLoadFile(string path, System.Exception innerException)
            : base(Exception.Format("Talritra.Error.CannotLoadFile.Format", path), innerException)
        {
        }
    }

    public class CannotSaveFile : System.IO.IOException
    {
        public CannotSaveFile(string path, System.Exception innerException)
            : base(Exception.Format("Talritra.Error.CannotSaveFile.Format", path), innerException)
        {
        }
    }
}
