/*
 * An IOException whose localized message names the folder, wrapping the underlying error.
 */
namespace Talritra
{
    public class CannotDeleteFolder : System.IO.IOException
    {
        public CannotDeleteFolder(string path, System.Exception innerException)
            : base(Exception.Format("Talritra.Error.CannotDeleteFolder.Format", path), innerException)
        {
        }
    }
}
