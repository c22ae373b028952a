using System.Windows.Controls;

namespace Brivavel.Most.DarkFlat.Modifications.Uninstall;

/// <summary>Предоставляет распаковщик модификаций.</summary>
public partial class View : UserControl
{
    /// <summary>Инициализирует новый экземпляр класса <see cref="View" />.</summary>
    public View() 
        => InitializeComponent();
}
