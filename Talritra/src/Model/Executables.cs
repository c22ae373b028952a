using System.Collections.Generic;

namespace Talritra.Model
{
    /// <summary>
    /// The game's program files in a client folder, all of one version.
    /// </summary>
    public class Executables : List<Executable>
    {
        public string Version { get; set; }
    }
}
