using System;
using System.Collections.Generic;
using System.Threading;

namespace Brivavel.Most.Common.Utilites
{
    /// <summary>
    /// Small helpers shared by the services: durations for the log, retry delays and the test for
    /// errors that must not be retried.
    /// </summary>
    public static class ServiceHelpers
    {
        /// <summary>
        /// Milliseconds as days, hours, minutes and seconds, leaving out zero parts, for example
        /// 1800000 gives "30 мин".
        /// </summary>
        public static string GetTimeString(double milliseconds)
        {
            TimeSpan time = TimeSpan.FromMilliseconds(milliseconds);
            var parts = new List<string>();
            if (time.Days > 0) parts.Add($"{time.Days} д");
            if (time.Hours > 0) parts.Add($"{time.Hours} ч");
            if (time.Minutes > 0) parts.Add($"{time.Minutes} мин");
            if (time.Seconds > 0 || parts.Count == 0) parts.Add($"{time.Seconds} сек");
            return string.Join(" ", parts);
        }

        /// <summary>
        /// The delay before retry number attempt (from 1): the base delay doubled for each earlier
        /// retry, never more than the maximum.
        /// </summary>
        public static int CalculateExponentialBackoff(int attempt, int baseDelayMs, int maxDelayMs)
        {
            double delay = baseDelayMs * Math.Pow(2, Math.Max(0, attempt - 1));
            return (int)Math.Min(delay, maxDelayMs);
        }

        /// <summary>
        /// Errors after which the process cannot go on, so a retry makes no sense.
        /// </summary>
        public static bool IsFatalException(Exception exception)
        {
            return exception is OutOfMemoryException
                || exception is StackOverflowException
                || exception is AccessViolationException
                || exception is ThreadAbortException;
        }
    }
}
