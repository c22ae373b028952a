/*
 * Reads the installed physical memory through the Windows GlobalMemoryStatusEx call on Windows NT,
 * else from the MemTotal line of /proc/meminfo, both reported in kilobytes.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Talritra
{
    /// <summary>
    /// The hardware of this computer.
    /// </summary>
    public static class Computer
    {
        public static class Memory
        {
            /// <summary>
            /// Installed physical memory in kilobytes: from Windows, else from /proc/meminfo.
            /// </summary>
            public static long Total
            {
                get
                {
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        // GlobalMemoryStatusEx requires Length set to the structure's size before
                        // the call.
                        var status = new MemoryStatus { Length = (uint)Marshal.SizeOf(typeof(MemoryStatus)) };
                        GlobalMemoryStatusEx(ref status);
                        // Bytes become kilobytes: 17179869184 bytes gives 16777216.
                        return (long)(status.TotalPhysical / 1024);
                    }

                    // "MemTotal:       16318360 kB"
                    string line = System.IO.File.ReadLines("/proc/meminfo").First(text => text.StartsWith("MemTotal:"));
                    // Splitting on spaces drops the padding; the second part is the number,
                    // already in kB, such as 16318360.
                    return long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
                }
            }

            /// <summary>
            /// Field order and types follow the native structure, so the layout must stay
            /// sequential and unchanged.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct MemoryStatus
            {
                public uint Length;
                public uint MemoryLoad;
                public ulong TotalPhysical;
                public ulong AvailablePhysical;
                public ulong TotalPageFile;
                public ulong AvailablePageFile;
                public ulong TotalVirtual;
                public ulong AvailableVirtual;
                public ulong AvailableExtendedVirtual;
            }

            [DllImport("kernel32.dll", SetLastError = true)]
            private static extern bool GlobalMemoryStatusEx(ref MemoryStatus status);
        }
    }
}
