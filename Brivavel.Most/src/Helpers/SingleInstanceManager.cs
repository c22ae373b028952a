using System.Threading;
using System.Windows;

namespace Brivavel.Most.Helpers
{
    /// <summary>
    /// Keeps one running program per user session: a named mutex tells the first instance, and a
    /// named event lets a later start bring the running one's main window to the front.
    /// </summary>
    public static class SingleInstanceManager
    {
        private const string MutexName = "Brivavel.Most.Instance";
        private const string EventName = "Brivavel.Most.Activate";

        private static Mutex mutex;
        private static EventWaitHandle activation;
        private static RegisteredWaitHandle listening;
        private static bool isFirst;

        public static bool IsFirstInstance()
        {
            mutex = new Mutex(true, MutexName, out isFirst);
            return isFirst;
        }

        public static bool IsThisInstanceFirst()
        {
            return isFirst;
        }

        public static void ActivateRunningInstance()
        {
            if (EventWaitHandle.TryOpenExisting(EventName, out EventWaitHandle handle))
            {
                using (handle)
                {
                    handle.Set();
                }
            }
        }

        public static void StartListening()
        {
            activation = new EventWaitHandle(false, EventResetMode.AutoReset, EventName);
            listening = ThreadPool.RegisterWaitForSingleObject(activation, (state, timedOut) =>
                System.Windows.Application.Current?.Dispatcher.BeginInvoke(new System.Action(Activate)), null, Timeout.Infinite, false);
        }

        public static void Cleanup()
        {
            listening?.Unregister(null);
            activation?.Dispose();
            if (isFirst)
            {
                mutex.ReleaseMutex();
            }
            mutex?.Dispose();
        }

        /// <summary>
        /// Shows the main window as the tray's toggle does, also from the taskbar-hidden state.
        /// </summary>
        private static void Activate()
        {
            Window window = System.Windows.Application.Current.MainWindow;
            if (window == null)
            {
                return;
            }
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.ShowInTaskbar = true;
            window.Show();
            window.Activate();
            window.Topmost = true;
            window.Topmost = false;
        }
    }
}
