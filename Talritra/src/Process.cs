using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Talritra
{
    /// <summary>
    /// The game's running programs.
    /// </summary>
    public static class Process
    {
        /// <summary>
        /// Finds a running process started from one of the program files.
        /// </summary>
        public static bool IsRunning(IEnumerable<Model.Executable> executables, out System.Diagnostics.Process process)
        {
            foreach (Model.Executable executable in executables)
            {
                string path = System.IO.Path.GetFullPath(executable.Path);
                foreach (System.Diagnostics.Process candidate in System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(path)))
                {
                    if (string.Equals(candidate.MainModule?.FileName, path, System.StringComparison.OrdinalIgnoreCase))
                    {
                        process = candidate;
                        return true;
                    }
                }
            }
            process = null;
            return false;
        }

        /// <summary>
        /// Brings the process's main window to the front, restored if it was minimized.
        /// </summary>
        public static void SwitchTo(System.Diagnostics.Process process)
        {
            ShowWindow(process.MainWindowHandle, RestoreWindow);
            SetForegroundWindow(process.MainWindowHandle);
        }

        public static void Kill(System.Diagnostics.Process process)
        {
            process.Kill();
            process.WaitForExit();
        }

        /// <summary>
        /// Nothing to run does nothing.
        /// </summary>
        public static void Run(ProcessStartInfo startInfo)
        {
            if (startInfo != null)
            {
                System.Diagnostics.Process.Start(startInfo);
            }
        }

        private const int RestoreWindow = 9;

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(System.IntPtr window, int command);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(System.IntPtr window);
    }
}
