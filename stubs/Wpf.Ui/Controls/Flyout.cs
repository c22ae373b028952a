// Stand-in for Wpf.Ui.Controls.Flyout of WPF-UI: a popup above its place that closes on a click
// outside it; IsOpen opens it.
using System.Windows.Controls.Primitives;

namespace Wpf.Ui.Controls
{
    public class Flyout : Popup
    {
        public Flyout()
        {
            StaysOpen = false;
            Placement = PlacementMode.Top;
        }
    }
}
