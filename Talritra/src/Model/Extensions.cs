namespace Talritra.Model
{
    /// <summary>
    /// The folders of a client that modifications go into: the client folder itself, the
    /// version's mods and res_mods folders and the mods' settings folder.
    /// </summary>
    public class Extensions
    {
        public string Path { get; set; }

        public string PathMods { get; set; }

        public string PathResMods { get; set; }

        public string PathModsConfigs { get; set; }
    }
}
