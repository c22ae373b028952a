/*
 * Code-behind for a user control that holds window buttons. While the control is loaded, its
 * ButtonsPanel handler points at the hosting window, and the close command raised inside the
 * control is passed to the main window's own close handling.
 */
using Brivavel.Most.DarkFlat.MainWindow;
using Talritra.Application;
using Talritra.Application.Handler.Decorator;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat.MainWindow.Buttons
{
    /// <summary>
    /// Interaction logic for View.xaml
    /// </summary>
    public partial class View : UserControl
    {
        private readonly ButtonsPanel _handler = new ButtonsPanel();

        public View()
        {
            InitializeComponent();

            // Binding on the control itself catches CloseWindowCommand raised by its child
            // elements; CanExecuteCloseWindow keeps the command always enabled.
            this.CommandBindings.Add(new CommandBinding(
                Talritra.Application.Commands.CloseWindowCommand,
                ExecuteCloseWindow,
                CanExecuteCloseWindow));
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _handler.Window = Window.GetWindow(this);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Cleared on unload so the handler no longer refers to a window after the control
            // leaves the tree.
            _handler.Window = null;
        }
        private void ExecuteCloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // Any host other than the main window view is ignored, so there the command does
            // nothing.
            if (Window.GetWindow(this) is MainWindow.View mainWindow)
            {
                mainWindow.HandleCloseCommand();
            }
        }

        private void CanExecuteCloseWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
