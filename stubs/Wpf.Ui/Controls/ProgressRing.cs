// Stand-in for Wpf.Ui.Controls.ProgressRing of WPF-UI: a progress bar from 0 to 100 whose
// Progress is its value.
using System.Windows.Controls;

namespace Wpf.Ui.Controls
{
    public class ProgressRing : ProgressBar
    {
        public double Progress
        {
            get => Value;
            set => Value = value;
        }
    }
}
