// Stand-in for Wpf.Ui.Controls.Button of WPF-UI: the standard WPF button.
namespace Wpf.Ui.Controls
{
    public class Button : System.Windows.Controls.Button
    {
    }
}
