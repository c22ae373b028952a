/*
 * Carries the window whose border is dragged and the mouse position with a routed resize event,
 * and declares the handler signature for it.
 */
namespace Talritra.Application.View.Decorator
{
    public delegate void ResizeBorderEventHandler(object sender, ResizeBorderEventArgs e);

    /// <summary>
    /// The window being resized and the mouse position within it.
    /// </summary>
    public class ResizeBorderEventArgs : System.Windows.RoutedEventArgs
    {
        /// <summary>
        /// The base keeps the routed event these arguments belong to.
        /// </summary>
        public ResizeBorderEventArgs(System.Windows.RoutedEvent routedEvent, System.Windows.Window parentWindow, System.Windows.Point position) : base(routedEvent)
        {
            ParentWindow = parentWindow;
            Position = position;
        }

        public System.Windows.Window ParentWindow { get; }

        public System.Windows.Point Position { get; }
    }
}
