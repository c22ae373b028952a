// Stand-in for Wpf.Ui.Controls.SymbolRegular of WPF-UI: the icons Brivavel.Most.DarkFlat names.
namespace Wpf.Ui.Controls
{
    public enum SymbolRegular
    {
        Empty,
        Play12,
        Pause12,
        Speaker012,
        Speaker112,
        Speaker212,
        Link24
    }
}
