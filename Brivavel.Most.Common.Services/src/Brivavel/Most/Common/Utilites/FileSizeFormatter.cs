using Talritra;

namespace Brivavel.Most.Common.Utilites
{
    /// <summary>
    /// File sizes for the log and the screens, with Russian unit names.
    /// </summary>
    public static class FileSizeFormatter
    {
        /// <summary>
        /// The size in its best unit, for example 1536 gives "1,5 КБ" in the Russian culture.
        /// </summary>
        public static string FormatBytesRussian(this long bytes, string format = "0.##")
        {
            SizeUnit unit = SizeUnit.GetBestSizeUnit(bytes);
            return $"{SizeUnit.Convert(bytes, SizeUnit.B, unit).ToString(format)} {unit.Name}";
        }
    }
}
