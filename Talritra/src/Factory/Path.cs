namespace Talritra.Factory
{
    public static class Path
    {
        /// <summary>
        /// Null parts are left out.
        /// </summary>
        public static string Combine(params string[] paths)
        {
            return System.IO.Path.Combine(System.Array.FindAll(paths, path => path != null));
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
