/*
 * A UserControl that temporarily takes over a Window. Show moves the window's existing content
 * into WindowHolder, adds View to ViewHolder, and makes itself the window's content. Hide undoes
 * this and puts the saved content back. Reassigning Window also restores the previous window's
 * saved content. Dispose only clears View.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Talritra.Control.View
{
    public partial class ToolWindow : UserControl, IDisposable
    {

        /// <summary>
        /// This holds the content the window had when it was assigned to Window, and it is put back
        /// by Hide or by reassignment.
        /// </summary>
        private object windowContent;
        private Window window;

        public ToolWindow()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            this.View = null;
        }

        public Window Window
        {
            get
            {
                return window;
            }
            set
            {
                // The previous window gets its captured content back before the reference is
                // replaced.
                if (window != null)
                {
                    window.Content = windowContent;
                }

                windowContent = null;
                window = value;

                if (window != null)
                {
                    windowContent = window.Content;
                }
            }
        }
        public UIElement View { get; set; }

        public void Show()
        {
            // With no View, Show does nothing.
            if (View != null)
            {
                if (Window == null)
                {
                    // When no window has been assigned, the application's main window is used.
                    // Assigning it through the setter also captures that window's content.
                    Window = System.Windows.Application.Current?.MainWindow;
                }

                // The content is detached from the window first, because a WPF element can have
                // only one logical parent. Without this, adding it to WindowHolder would fail.
                Window.Content = null;

                // Inserting at index 0 makes the old content the first child of WindowHolder, so
                // it is drawn before any later children.
                WindowHolder.Children.Insert(0, windowContent as UIElement);

                ViewHolder.Children.Add(View);

                Window.Content = this;
            }
        }
        public void Hide()
        {
            if (Window != null && View != null)
            {
                // Hide acts only while this control is the window's content, so a second Hide, or
                // a Hide without a Show, changes nothing.
                if (Window.Content == this)
                {
                    ViewHolder.Children.Remove(View);

                    WindowHolder.Children.Remove(windowContent as UIElement);

                    Window.Content = windowContent;
                }
            }
        }
    }
}
