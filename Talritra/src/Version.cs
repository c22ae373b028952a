/*
 * Compares dotted version strings numerically, part by part, after Normalize cuts any trailing
 * text, so "1.10" ranks above "1.9".
 */
namespace Talritra
{
    /// <summary>
    /// Dotted versions such as "1.2.3.4", compared number by number.
    /// </summary>
    public static class Version
    {
        public static int Compare(string a, string b)
        {
            string[] left = Normalize(a).Split('.');
            string[] right = Normalize(b).Split('.');
            for (int i = 0; i < System.Math.Max(left.Length, right.Length); i++)
            {
                long x = i < left.Length && long.TryParse(left[i], out long l) ? l : 0;
                long y = i < right.Length && long.TryParse(right[i], out long r) ? r : 0;
                if (x != y)
                {
                    return x < y ? -1 : 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Keeps the leading digits and dots, so "1.2.3 beta" gives "1.2.3".
        /// </summary>
        public static string Normalize(string version)
        {
            string text = (version ?? string.Empty).Trim();
            int end = 0;
            while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.'))
            {
                end++;
            }
            // Trim('.') drops dots at either end, so ".5." gives "5". Null, or text that starts
            // with a letter such as "v1.2", gives an empty string.
            return text.Substring(0, end).Trim('.');
        }
    }
}
