namespace Talritra.Factory
{
    public static class Extensions
    {
        /// <summary>
        /// The version the client folder's version file names; null when it holds no client.
        /// </summary>
        public static string GetInstalledVersionName(string clientPath)
        {
            return Talritra.Brivavel.Add(clientPath)?.Version;
        }
    }
}
