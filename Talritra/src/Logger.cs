using System;
using System.IO;
using System.Text;

namespace Talritra
{
    /// <summary>
    /// The program's log: every line goes to the trace listeners and, once a data folder is
    /// given, to the file "Logs\Most.log" inside it.
    /// </summary>
    public class Logger
    {
        private static readonly object locker = new object();

        public Logger(string dataPath)
        {
            Path = System.IO.Path.Combine(dataPath, "Logs", "Most.log");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
        }

        public static string Path { get; private set; }

        public static void Log(string message)
        {
            if (AppLogger.Buffered.Lines != null)
            {
                AppLogger.Buffered.Lines.Add(message);
                return;
            }
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message;
            System.Diagnostics.Trace.WriteLine(line);
            lock (locker)
            {
                if (Path != null)
                {
                    System.IO.File.AppendAllText(Path, line + Environment.NewLine);
                }
            }
        }

        public static void Log(params string[] lines)
        {
            Log(string.Join(Environment.NewLine, lines));
        }

        public static void Log(System.Exception exception)
        {
            Log(exception.ToString());
        }

        public static void Log(string message, System.Exception exception)
        {
            Log(message + Environment.NewLine + exception);
        }

        /// <summary>
        /// A download that failed before any byte arrived gives no content, and nothing is logged.
        /// </summary>
        public static void Log(byte[] content, Encoding encoding)
        {
            if (content != null)
            {
                Log(encoding.GetString(content));
            }
        }
    }
}
