/*
 * Maps encoding names to System.Text.Encoding objects, with a null or empty name falling back to
 * UTF-8. The Name overloads turn a name, an encoding or an XML document's declaration into that
 * encoding's web name.
 */
using System.Xml.Linq;

namespace Talritra
{
    /// <summary>
    /// Text encodings by name; no name gives UTF-8.
    /// </summary>
    public static class Encoder
    {
        public static System.Text.Encoding Select(string name)
        {
            return string.IsNullOrEmpty(name) ? System.Text.Encoding.UTF8 : System.Text.Encoding.GetEncoding(name);
        }

        public static class Name
        {
            public static string Select(string name)
            {
                // Going through Encoder.Select gives back the platform's own web name for any
                // alias it accepts. A name the platform doesn't know makes GetEncoding throw.
                return string.IsNullOrEmpty(name) ? null : Encoder.Select(name).WebName;
            }

            public static string Select(System.Text.Encoding encoding)
            {
                return encoding?.WebName;
            }

            public static string Select(XDocument document)
            {
                // A document with no declaration, or no encoding in it, gives null rather than
                // UTF-8's name.
                return Select(document.Declaration?.Encoding);
            }
        }
    }
}
