using System.Windows;

namespace Brivavel.Most.DarkFlat.MessageBox
{
    /// <summary>
    /// Логика взаимодействия для MessageBoxView.xaml
    /// </summary>
    public partial class MessageBoxView : Window
    {
        /// <summary>
        /// A message box window. Its XAML declares only the name MessageBoxWindow.
        /// </summary>
        public MessageBoxView()
        {
            InitializeComponent();
        }
    }
}
