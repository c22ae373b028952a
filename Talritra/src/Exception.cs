namespace Talritra
{
    /// <summary>
    /// Texts of the program's exceptions, looked up by key in the current language.
    /// </summary>
    public static class Exception
    {
        public static string Format(string key, params object[] args)
        {
            return Resources.Format(key, args);
        }

        public static string Message(string key)
        {
            return Resources.Message(key);
        }

        public static class Reason
        {
            public static class Web
            {
                private static readonly System.Net.WebExceptionStatus[] Connection =
                {
                    System.Net.WebExceptionStatus.NameResolutionFailure,
                    System.Net.WebExceptionStatus.ProxyNameResolutionFailure,
                    System.Net.WebExceptionStatus.ConnectFailure,
                    System.Net.WebExceptionStatus.ConnectionClosed,
                    System.Net.WebExceptionStatus.KeepAliveFailure,
                    System.Net.WebExceptionStatus.ReceiveFailure,
                    System.Net.WebExceptionStatus.SendFailure,
                    System.Net.WebExceptionStatus.SecureChannelFailure,
                    System.Net.WebExceptionStatus.TrustFailure,
                    System.Net.WebExceptionStatus.Timeout
                };

                /// <summary>
                /// True when the exception, or one it wraps, tells that the host could not be
                /// reached; an answer such as "not found" is no connection failure.
                /// </summary>
                public static bool IsConnectionException(System.Exception exception)
                {
                    if (exception is System.AggregateException aggregate)
                    {
                        return System.Linq.Enumerable.Any(aggregate.InnerExceptions, IsConnectionException);
                    }
                    return exception != null
                        && (exception is System.Net.Sockets.SocketException
                            || exception is System.Net.WebException web && System.Array.IndexOf(Connection, web.Status) >= 0
                            || IsConnectionException(exception.InnerException));
                }
            }
        }
    }
}
