/*
 * Answers a message box request on the UI thread, either by blocking in a nested dispatcher loop
 * (Show) or through a task (ShowAsync). Both go through Open, which hands the chosen result to a
 * callback: right away from the system box, or later when a button's command runs. View builds the
 * box's content and Button builds each button, whose CommandParameter carries its result back to
 * the close handler. The image and the owner are used only by the system box.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Talritra;
using Talritra.Application;
using Talritra.Application.Handler;
using Talritra.Application.Interfaces;

namespace Brivavel.Most
{
    /// <summary>
    /// Shows message boxes over the main window's content through a MessageBoxHandler: the
    /// buttons execute Commands.OK or Commands.Cancel with their result as parameter. Before the
    /// main window exists the system message box is shown instead.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Looked up on each access; it may be null before the application is registered, which
        /// Open's null check covers.
        /// </summary>
        private CurrentApplication _currentApp => ServiceLocator.GetService<CurrentApplication>();

        /// <summary>
        /// Dispatcher.Invoke runs the body on the UI thread and waits for it, so this call blocks
        /// whichever thread makes it until a result is set.
        /// </summary>
        public MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult, MessageBoxResult cancelResult, Window owner = null)
        {
            return System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var frame = new DispatcherFrame();
                // Kept if no answer comes before the frame ends.
                MessageBoxResult result = cancelResult;
                Open(message, title, buttons, image, defaultResult, cancelResult, owner, value =>
                {
                    result = value;
                    frame.Continue = false;
                });
                // Open may have answered already (system message box).
                if (frame.Continue)
                {
                    // Runs a nested message loop, so the window stays responsive, until the answer
                    // callback sets Continue to false.
                    Dispatcher.PushFrame(frame);
                }
                return result;
            });
        }

        /// <summary>
        /// Returns at once; the task completes only when the answer callback runs, and TrySetResult
        /// keeps a second answer from throwing.
        /// </summary>
        public Task<MessageBoxResult> ShowAsync(string message, string title, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult, MessageBoxResult cancelResult, Window owner = null)
        {
            var source = new TaskCompletionSource<MessageBoxResult>();
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                Open(message, title, buttons, image, defaultResult, cancelResult, owner, value => source.TrySetResult(value)));
            return source.Task;
        }

        /// <summary>
        /// The answer callback receives the result exactly as the system box or the clicked button
        /// gives it.
        /// </summary>
        private void Open(string message, string title, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult, MessageBoxResult cancelResult, Window owner, Action<MessageBoxResult> answer)
        {
            // With no main window there is nowhere to show the overlay, so the system box is shown
            // and answers synchronously.
            if (_currentApp?.MainWindow?.Window == null)
            {
                answer(owner == null
                    ? System.Windows.MessageBox.Show(message, title, buttons, image, defaultResult)
                    : System.Windows.MessageBox.Show(owner, message, title, buttons, image, defaultResult));
                return;
            }

            var handler = new MessageBoxHandler();
            // Used for both OK and Cancel, so the command does not decide the result; the button's
            // CommandParameter does. The box is hidden and its handler disposed before answering,
            // so the caller resumes with the overlay already gone.
            ExecutedRoutedEventHandler close = (sender, e) =>
            {
                _currentApp.MessageBox.Hide();
                handler.Dispose();
                answer((MessageBoxResult)e.Parameter);
            };
            handler.Show(View(message, title, buttons, defaultResult, cancelResult), close, close);
        }

        private static UIElement View(string message, string title, MessageBoxButton buttons, MessageBoxResult defaultResult, MessageBoxResult cancelResult)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            // Each case pairs a result with a command. Yes takes OK and No takes Cancel, except in
            // YesNoCancel, where No also takes OK; as the close handler treats both alike, every
            // button still returns its own result.
            switch (buttons)
            {
                case MessageBoxButton.OK:
                    panel.Children.Add(Button(MessageBoxResult.OK, Talritra.Application.Commands.OK, defaultResult, cancelResult));
                    break;
                case MessageBoxButton.OKCancel:
                    panel.Children.Add(Button(MessageBoxResult.OK, Talritra.Application.Commands.OK, defaultResult, cancelResult));
                    panel.Children.Add(Button(MessageBoxResult.Cancel, Talritra.Application.Commands.Cancel, defaultResult, cancelResult));
                    break;
                case MessageBoxButton.YesNo:
                    panel.Children.Add(Button(MessageBoxResult.Yes, Talritra.Application.Commands.OK, defaultResult, cancelResult));
                    panel.Children.Add(Button(MessageBoxResult.No, Talritra.Application.Commands.Cancel, defaultResult, cancelResult));
                    break;
                case MessageBoxButton.YesNoCancel:
                    panel.Children.Add(Button(MessageBoxResult.Yes, Talritra.Application.Commands.OK, defaultResult, cancelResult));
                    panel.Children.Add(Button(MessageBoxResult.No, Talritra.Application.Commands.OK, defaultResult, cancelResult));
                    panel.Children.Add(Button(MessageBoxResult.Cancel, Talritra.Application.Commands.Cancel, defaultResult, cancelResult));
                    break;
            }

            // A white, centred panel at most 560 wide: a bold title, the message, then the buttons
            // aligned to the right.
            return new Border
            {
                Background = Brushes.White,
                Padding = new Thickness(24),
                MaxWidth = 560,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Child = new StackPanel
                {
                    Children =
                    {
                        new TextBlock { Text = title, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 12), TextWrapping = TextWrapping.Wrap },
                        new TextBlock { Text = message, Margin = new Thickness(0, 0, 0, 16), TextWrapping = TextWrapping.Wrap },
                        panel
                    }
                }
            };
        }

        /// <summary>
        /// A button named by the dictionary key "MessageBox.Button.&lt;result&gt;".
        /// </summary>
        private static Button Button(MessageBoxResult result, ICommand command, MessageBoxResult defaultResult, MessageBoxResult cancelResult)
        {
            // For example, MessageBoxResult.No gives the key "MessageBox.Button.No". With YesNo, a
            // defaultResult of Yes and a cancelResult of No, Enter picks Yes and Escape picks No;
            // a cancelResult that matches no button leaves Escape unbound.
            return new Button
            {
                Content = Talritra.Resources.Message("MessageBox.Button." + result),
                Command = command,
                CommandParameter = result,
                IsDefault = result == defaultResult,
                IsCancel = result == cancelResult,
                MinWidth = 80,
                Margin = new Thickness(8, 0, 0, 0)
            };
        }
    }
}
