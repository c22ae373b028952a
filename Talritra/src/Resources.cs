using System.Collections;

namespace Talritra
{
    /// <summary>
    /// Localized texts by key, read from the current language's dictionary, which the language
    /// code hands in.
    /// </summary>
    public static class Resources
    {
        public static IDictionary Dictionary { get; set; }

        public static readonly string[] BreakLines = { "\r\n", "\n", "\r" };

        /// <summary>
        /// A key the dictionary lacks gives the key itself.
        /// </summary>
        public static string Message(string key)
        {
            return Dictionary != null && Dictionary.Contains(key) ? Dictionary[key] as string : key;
        }

        public static string Format(string key, params object[] args)
        {
            if (Dictionary != null && Dictionary.Contains(key))
            {
                return string.Format(Dictionary[key] as string, args);
            }
            return key + ": " + string.Join(", ", args);
        }
    }
}
