/*
 * A localized file-not-found error whose format gets the file name, which FileName also keeps.
 */
namespace Talritra
{
    public class FileNotFound : System.IO.FileNotFoundException
    {
        public FileNotFound(string fileName)
            : base(Exception.Format("Talritra.Error.FileNotFound.Format", fileName), fileName)
        {
        }
    }
}
