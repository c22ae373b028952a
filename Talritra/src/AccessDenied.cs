namespace Talritra
{
    /// <summary>
    /// A file or folder the program may not change.
    /// </summary>
    public class AccessDenied : System.UnauthorizedAccessException
    {
        public AccessDenied(string path, System.Exception innerException)
            : base(Exception.Format("Talritra.Error.AccessDenied.Format", path), innerException)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
