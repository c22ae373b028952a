using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Talritra
{
    /// <summary>
    /// The game Brivavel: finds its client folders and reads a client from the files the game
    /// keeps there: "version.xml" (its version and realm), its runner in the folder and its
    /// programs in "win64" and "win32". Modifications go into "mods" and "res_mods", each in a
    /// folder named after the version.
    /// </summary>
    public static class Brivavel
    {
        public const string Abbreviation = "Brivavel";
        public const string VersionFile = "version.xml";
        public const string RunnerFile = "Brivavel.exe";
        /// <summary>
        /// The runner the Game Center leaves in a client it installed.
        /// </summary>
        public const string GameCenterAPIFile = "Brivavel.GameCenterAPI.exe";

        private static readonly string[] ExecutableFolders = { "win64", "win32" };

        private static List<string> paths;

        /// <summary>
        /// The client folders the Game Center lists and the one in Steam's library, looked up once
        /// until Reset.
        /// </summary>
        public static IEnumerable<string> Paths => paths ??= Detect();

        public static void Reset()
        {
            paths = null;
        }

        /// <summary>
        /// Null when the folder holds no version file; a version file without a version throws.
        /// </summary>
        public static Model.Client Add(string path)
        {
            path = Factory.Path.Normalize(path);
            string file = System.IO.Path.Combine(path, VersionFile);
            if (!File.Exists(file))
            {
                return null;
            }
            XElement root = XDocument.Load(file).Root;
            string version = root.Element("version").Value.Trim();
            var client = new Model.Client
            {
                Path = path,
                Platform = Platform(path),
                Abbreviation = Abbreviation,
                Realm = root.Element("realm")?.Value.Trim(),
                Version = version,
                Extensions = new Model.Extensions
                {
                    Path = path,
                    PathMods = Combine(path, "mods", version),
                    PathResMods = Combine(path, "res_mods", version),
                    PathModsConfigs = Combine(path, "mods", "configs")
                },
                Runner = new Model.Runner
                {
                    Path = Combine(path, RunnerFile),
                    FullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(path, RunnerFile)),
                    GameCenterAPIPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(path, GameCenterAPIFile))
                },
                Executables = new Model.Executables { Version = version }
            };
            foreach (string folder in ExecutableFolders)
            {
                string executable = Combine(path, folder, RunnerFile);
                if (File.Exists(executable))
                {
                    client.Executables.Add(new Model.Executable { Path = executable, Version = version });
                }
            }
            return client;
        }

        private static string Combine(params string[] paths)
        {
            return Factory.Path.Normalize(Factory.Path.Combine(paths));
        }

        private static List<string> Detect()
        {
            var folders = new List<string>(Storage.ProgramData.TalritraGroup.GameCenter.apps.mk.Paths);
            string steam = Storage.Steam.FullPath;
            if (!string.IsNullOrEmpty(steam))
            {
                folders.Add(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(steam), "steamapps", "common", Abbreviation));
            }
            return folders
                .Where(folder => File.Exists(System.IO.Path.Combine(folder, VersionFile)))
                .Select(Factory.Path.Normalize)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// A folder the Game Center lists is its client, a folder in a Steam library is Steam's,
        /// any other was installed by the game's own launcher.
        /// </summary>
        private static string Platform(string path)
        {
            if (Storage.ProgramData.TalritraGroup.GameCenter.apps.mk.Paths.Any(folder => string.Equals(Factory.Path.Normalize(folder), path, StringComparison.OrdinalIgnoreCase)))
            {
                return "GameCenter";
            }
            return path.IndexOf("/steamapps/", StringComparison.OrdinalIgnoreCase) >= 0 ? "Steam" : "Launcher";
        }
    }
}
