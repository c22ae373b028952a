namespace Talritra
{
    /// <summary>
    /// The operating system this program runs on.
    /// </summary>
    public static class OperatingSystem
    {
        /// <summary>
        /// Its name and version, such as "Microsoft Windows NT 10.0.19045.0".
        /// </summary>
        public static string Title => System.Environment.OSVersion.VersionString;
    }
}
