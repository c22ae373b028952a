/*
 * Settings container control whose Context property holds at most one child element inside
 * ViewHolder.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Brivavel.Most.DarkFlat.Settings
{
    public partial class View : UserControl, Talritra.Control.IView
    {
        public View()
        {
            InitializeComponent();
        }
        public UIElement Context 
        {
            get => ViewHolder.Children.Count > 0 ? ViewHolder.Children[0] : null;
            set
            {
                // Clearing before adding keeps ViewHolder at zero or one child, which is what the
                // getter's index 0 relies on.
                ViewHolder.Children.Clear();
                if (value != null) ViewHolder.Children.Add(value);
                // Forces command CanExecute to be queried again, so bound commands update for the
                // new content.
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
