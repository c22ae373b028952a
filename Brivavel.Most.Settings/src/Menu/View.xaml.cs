/*
 * The settings menu control, holding its view model and its command handlers.
 */
using System.Windows.Controls;

namespace Brivavel.Most.Settings.Menu
{
    public partial class View : UserControl
    {
        private ViewModel viewModel;
        public Handlers Handler;

        public View()
        {
            InitializeComponent();
        }

        public ViewModel ViewModel
        {
            get => viewModel;
            // Assigning also sets DataContext, so bindings follow the newest model.
            set => DataContext = viewModel = value;
        }
    }
}
