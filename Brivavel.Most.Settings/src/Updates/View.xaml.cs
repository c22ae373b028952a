/*
 * The updates screen, whose ViewModel setter also makes that object the data context for bindings.
 */
using System.Windows.Controls;

namespace Brivavel.Most.Settings.Updates
{
    public partial class View : UserControl
    {
        private ViewModel viewModel;

        public View()
        {
            InitializeComponent();
        }

        public ViewModel ViewModel
        {
            get => viewModel;
            set => DataContext = viewModel = value;
        }
    }
}
