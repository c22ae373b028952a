namespace Talritra.Storage
{
    public static class Steam
    {
        /// <summary>
        /// Steam's program as Steam records it for the user; null when Steam is not installed.
        /// </summary>
        public static string FullPath => Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Valve\Steam", "SteamExe", null) as string;
    }
}
