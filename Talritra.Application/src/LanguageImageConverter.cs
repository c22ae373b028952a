using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Talritra.Application
{
    /// <summary>
    /// The images of each language (normal, highlight, active), by language name.
    /// </summary>
    public static class LanguageImageConverter
    {
        public static Dictionary<string, List<BitmapImage>> Images { get; set; } = new Dictionary<string, List<BitmapImage>>();
    }
}
