using System;
using System.Linq;

namespace Talritra.Storage
{
    /// <summary>
    /// Files other programs of the maker keep in the shared program data folder (%ProgramData%).
    /// </summary>
    public static class ProgramData
    {
        public static class TalritraGroup
        {
            public static class GameCenter
            {
                public static class apps
                {
                    /// <summary>
                    /// The Game Center's list of the game folders it installed, read as one folder
                    /// per line. No file gives no folders.
                    /// </summary>
                    public static class mk
                    {
                        public static string Path => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TalritraGroup", "GameCenter", "apps.mk");

                        public static string[] Paths => File.Exists(Path)
                            ? System.IO.File.ReadAllLines(Path).Select(line => line.Trim()).Where(line => line.Length > 0).ToArray()
                            : new string[0];
                    }
                }
            }
        }
    }
}
