using System;
using System.Threading.Tasks;

namespace Talritra.Extensions
{
    /// <summary>
    /// Waiting for a process without blocking the caller's thread.
    /// </summary>
    public static class ProcessExtensions
    {
        /// <summary>
        /// True when the process exited within the timeout; the process is left running otherwise.
        /// </summary>
        public static Task<bool> WaitForExitAsync(this System.Diagnostics.Process process, TimeSpan timeout)
        {
            return Task.Run(() => process.WaitForExit((int)timeout.TotalMilliseconds));
        }
    }
}
