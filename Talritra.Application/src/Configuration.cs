namespace Talritra.Application
{
    /// <summary>
    /// The application's configuration, kept in its data folder.
    /// </summary>
    public class Configuration
    {
        public Configuration(string dataPath)
        {
            Path = dataPath;
        }

        public string Path { get; }
    }
}
