using System;
using System.Collections.Generic;

namespace Talritra.Extensions
{
    /// <summary>
    /// Runs an action on each element of a sequence.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
