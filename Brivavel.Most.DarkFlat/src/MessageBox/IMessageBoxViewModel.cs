/*
 * Reports which standard WPF MessageBoxResult button was recorded as clicked.
 */
using System.Windows;

namespace Brivavel.Most.DarkFlat.MessageBox
{
    public interface IMessageBoxViewModel
    {
        MessageBoxResult ClickedButton { get; }
    }
}
