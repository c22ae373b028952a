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
    }
}
