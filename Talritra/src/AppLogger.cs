using System;
using System.Collections.Generic;
using Talritra.Interfaces;

namespace Talritra
{
    /// <summary>
    /// The program's logger as a service: writes through Logger into the data folder's log.
    /// </summary>
    public class AppLogger : ILogger
    {
        public AppLogger(string dataPath)
        {
            new Logger(dataPath);
        }

        public void Log(string message)
        {
            Logger.Log(message);
        }

        public void Log(System.Exception exception)
        {
            Logger.Log(exception);
        }

        public void Log(string message, System.Exception exception)
        {
            Logger.Log(message, exception);
        }

        /// <summary>
        /// Holds the lines this thread logs until it is disposed, then writes them as one block.
        /// </summary>
        public class Buffered : IDisposable
        {
            [ThreadStatic]
            internal static List<string> Lines;

            private readonly bool owner;

            public Buffered()
            {
                owner = Lines == null;
                if (owner)
                {
                    Lines = new List<string>();
                }
            }

            public void Dispose()
            {
                if (owner)
                {
                    List<string> lines = Lines;
                    Lines = null;
                    if (lines.Count > 0)
                    {
                        Logger.Log(string.Join(Environment.NewLine, lines));
                    }
                }
            }
        }
    }
}
