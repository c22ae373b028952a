using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Talritra.Application.Handler
{
    /// <summary>
    /// Command bindings kept on a window: they are added to its CommandBindings when set or when
    /// the window changes, and removed on Dispose.
    /// </summary>
    public class WindowBindings : IDisposable
    {
        private List<CommandBinding> bindings;
        private Window window;

        public List<CommandBinding> Bindings
        {
            get { return bindings; }
            set
            {
                Remove();
                bindings = value;
                Add();
            }
        }

        public virtual void Dispose()
        {
            SetWindow(null);
        }

        /// <summary>
        /// Moves the bindings to the given window.
        /// </summary>
        protected void SetWindow(Window value)
        {
            Remove();
            window = value;
            Add();
        }

        private void Add()
        {
            bindings?.ForEach(binding => window?.CommandBindings.Add(binding));
        }

        private void Remove()
        {
            bindings?.ForEach(binding => window?.CommandBindings.Remove(binding));
        }
    }

    /// <summary>
    /// Command bindings kept on the current application's main window.
    /// </summary>
    public class WindowHandler : WindowBindings
    {
        public WindowHandler()
        {
            SetWindow(_currentApp.MainWindow.Window);
            _currentApp.MainWindow.WindowChanged += OnWindowChanged;
        }

        protected CurrentApplication _currentApp => ServiceLocator.GetService<CurrentApplication>();

        public override void Dispose()
        {
            _currentApp.MainWindow.WindowChanged -= OnWindowChanged;
            base.Dispose();
        }

        /// <summary>
        /// Shows the message box over the main window's content.
        /// </summary>
        public void Show(UIElement messageBox)
        {
            _currentApp.MessageBox.Show(messageBox);
        }

        private void OnWindowChanged(object sender, Window e)
        {
            SetWindow(e);
        }
    }
}
