namespace Brivavel.Most.Settings.Updates
{
    /// <summary>
    /// What the updates screen shows: the active client's version and when the program was last
    /// closed.
    /// </summary>
    public class ViewModel
    {
        public Talritra.Application.Model.Window MainWindow { get; set; }

        public Engine.Model.Clients Clients { get; set; }
    }
}
