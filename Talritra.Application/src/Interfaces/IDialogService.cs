using System.Threading.Tasks;
using System.Windows;

namespace Talritra.Application.Interfaces
{
    /// <summary>
    /// Shows a message box and gives the button the user pressed.
    /// </summary>
    public interface IDialogService
    {
        MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult, MessageBoxResult cancelResult, Window owner = null);

        Task<MessageBoxResult> ShowAsync(string message, string title, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult, MessageBoxResult cancelResult, Window owner = null);
    }
}
