namespace Talritra.Application.Handler.Decorator
{
    /// <summary>
    /// Handler of a window's buttons panel: holds the window the panel is in.
    /// </summary>
    public class ButtonsPanel
    {
        public System.Windows.Window Window { get; set; }
    }
}
