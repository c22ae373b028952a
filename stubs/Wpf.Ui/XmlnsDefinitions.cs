// Stand-in for WPF-UI (package WPF-UI, assembly Wpf.Ui): maps its XAML namespace onto the
// controls below, so Modifications/View.xaml of Brivavel.Most.DarkFlat compiles unchanged.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]
[assembly: XmlnsPrefix("http://schemas.lepo.co/wpfui/2022/xaml", "ui")]
