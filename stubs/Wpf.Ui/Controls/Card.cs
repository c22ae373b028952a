// Stand-in for Wpf.Ui.Controls.Card of WPF-UI: a plain content host with a card background.
using System.Windows.Controls;
using System.Windows.Media;

namespace Wpf.Ui.Controls
{
    public class Card : ContentControl
    {
        public Card()
        {
            Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x20, 0x20, 0x20));
            Padding = new System.Windows.Thickness(4);
        }
    }
}
