namespace Talritra.Model
{
    /// <summary>
    /// The running program's executable.
    /// </summary>
    public class Executable
    {
        public string Version { get; set; }
    }
}
