namespace Talritra
{
    /// <summary>
    /// A folder that holds no game client that can be read.
    /// </summary>
    public class InvalidPath : System.IO.IOException
    {
        public InvalidPath(string path, System.Exception innerException)
            : base(Exception.Format("Talritra.Error.InvalidPath.Format", path), innerException)
        {
        }
    }
}
