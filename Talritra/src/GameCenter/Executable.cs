namespace Talritra.GameCenter
{
    /// <summary>
    /// The Game Center's program, in its folder in the shared program data.
    /// </summary>
    public static class Executable
    {
        public static string FullPath => System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "TalritraGroup", "GameCenter", "GameCenter.exe");

        public static bool IsInstalled => System.IO.File.Exists(FullPath);
    }
}
