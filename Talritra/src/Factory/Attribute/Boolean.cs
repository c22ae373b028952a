namespace Talritra.Factory.Attribute
{
    /// <summary>
    /// A flag as an XML attribute's text; no text means true.
    /// </summary>
    public static class Boolean
    {
        public static string Generate(bool value)
        {
            return value ? "true" : "false";
        }

        public static bool Generate(string value)
        {
            return !string.Equals(value?.Trim(), "false", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
