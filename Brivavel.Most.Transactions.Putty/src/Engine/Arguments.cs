/*
 * Wraps argument parsing so any failure prints the error with usage text and yields false with a
 * null arguments object, never an exception.
 */
using System;

namespace Brivavel.Most.Transactions.Putty.Engine
{
    public static class Arguments
    {
        public static bool Parse(string[] args, out Brivavel.Most.Transactions.Putty.Arguments arguments)
        {
            try
            {
                arguments = Factory.Arguments.Generate(args);
            }
            catch (Exception exception)
            {
                Factory.Arguments.Trace(exception);
                arguments = null;
            }
            return arguments != null;
        }
    }
}
