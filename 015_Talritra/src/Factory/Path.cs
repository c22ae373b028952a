namespace Talritra.Factory
{
    public static class Path
    {
        public static string Combine(params string[] paths)
        {
            return System.IO.Path.Combine(paths);
        }

        /// <summary>
        /// One spelling for a path: forward slashes, no trailing slash.
        /// </summary>
        public static string Normalize(string path)
        {
            return path.Trim().Replace('\\', '/').TrimEnd('/');
        }
    }
}
