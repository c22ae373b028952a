using System;
using System.Threading.Tasks;

namespace Brivavel.Most
{
    /// <summary>
    /// The window shown while the program starts.
    /// </summary>
    public partial class Splash : System.Windows.Window
    {
        private readonly TaskCompletionSource<bool> rendered = new TaskCompletionSource<bool>();

        public Splash()
        {
            InitializeComponent();
            // The first window made becomes the application's main window; the main view is that
            // window, the splash is not.
            System.Windows.Application.Current.MainWindow = null;
            ContentRendered += (sender, e) => rendered.TrySetResult(true);
            Show();
        }

        /// <summary>
        /// Completes once the splash is on screen.
        /// </summary>
        public Task Task => rendered.Task;

        /// <summary>
        /// Closes the splash from any thread.
        /// </summary>
        public new void Close()
        {
            Dispatcher.Invoke(new Action(base.Close));
        }
    }
}
