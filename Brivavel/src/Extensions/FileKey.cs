namespace Brivavel.Extensions
{
    public static class FileKey
    {
        /// <summary>
        /// The file name of a relative path such as "gui/readme.txt".
        /// </summary>
        public static string FileName(this string key)
        {
            return key.Substring(key.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }
    }
}
