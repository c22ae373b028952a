/*
 * Writes trace output to the console.
 */
using System;

namespace Brivavel.Most.Transactions.Putty
{
    public static class Logger
    {
        public static void Trace(string value)
        {
            Console.Write(value);
        }

        public static void TraceLine(string value)
        {
            Console.WriteLine(value);
        }

        /// <summary>
        /// Prints each message in the chain from the outermost exception inward, then the full text
        /// of the outermost one.
        /// </summary>
        public static void Trace(Exception exception)
        {
            Exception top = exception;
            TraceLine("Error:");
            while (exception != null)
            {
                TraceLine(exception.Message);
                exception = exception.InnerException;
            }
            TraceLine(top.ToString());
        }
    }
}
