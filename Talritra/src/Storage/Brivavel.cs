namespace Talritra.Storage
{
    /// <summary>
    /// Files of the game Brivavel in a client folder.
    /// </summary>
    public static class Brivavel
    {
        /// <summary>
        /// The paths file the game reads beside each of its programs: it names the folders the
        /// program loads resources from.
        /// </summary>
        public static class Paths
        {
            public const string FileName = "paths.xml";

            public static string FullPath(string program)
            {
                return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(program), FileName));
            }
        }

        public static class Executables
        {
            /// <summary>
            /// A client folder holds the programs of one version, so that version is the expected
            /// or the highest one. Null when the folder holds no client.
            /// </summary>
            public static Model.Executables ExpectedOrMaximumVersion(string clientPath, System.Version version, int build)
            {
                return Talritra.Brivavel.Add(clientPath)?.Executables;
            }
        }
    }
}
