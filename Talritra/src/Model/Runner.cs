namespace Talritra.Model
{
    /// <summary>
    /// What starts a client: its own runner in the client folder (Path as stored, FullPath as the
    /// system spells it), or the runner the Game Center's API starts it with.
    /// </summary>
    public class Runner
    {
        public string Path { get; set; }

        public string FullPath { get; set; }

        public string GameCenterAPIPath { get; set; }
    }
}
