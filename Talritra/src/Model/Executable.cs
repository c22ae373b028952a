namespace Talritra.Model
{
    /// <summary>
    /// The running program's executable.
    /// </summary>
    public class Executable
    {
        public string Version { get; set; }

        /// <summary>
        /// The program file, for a game client's executables.
        /// </summary>
        public string Path { get; set; }
    }
}
