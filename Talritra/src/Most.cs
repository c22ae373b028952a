using System;
using System.Reflection;

namespace Talritra
{
    /// <summary>
    /// The installed program: its version and folder, and the data folder of the user.
    /// </summary>
    public static class Most
    {
        public static string Version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString();

        public static string Path => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');

        public static class Data
        {
            public const string IdFileName = ".Id";

            /// <summary>
            /// "%LOCALAPPDATA%\Most", beside the settings the Engine keeps there.
            /// </summary>
            public static string Path { get; } = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Most");

            /// <summary>
            /// The key of this installation: made on the first start and kept in the data folder.
            /// </summary>
            public static Guid Id
            {
                get
                {
                    if (id == Guid.Empty)
                    {
                        string file = System.IO.Path.Combine(Path, IdFileName);
                        if (!System.IO.File.Exists(file) || !Guid.TryParse(System.IO.File.ReadAllText(file).Trim(), out id))
                        {
                            id = Guid.NewGuid();
                            System.IO.File.WriteAllText(Storage.File.CreateDirectory(file), id.ToString());
                        }
                    }
                    return id;
                }
            }

            private static Guid id;
        }
    }
}
