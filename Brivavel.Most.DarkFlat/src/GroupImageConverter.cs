/*
 * Multi-value binding converter that returns the image for a modification group. Images maps each
 * group name to three images, and ImageItemConverter.Select picks one from that table using the
 * bound values. The whole table is loaded when the class is first used.
 */
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using ImageItemConverter = Talritra.Control.Converters.ImageItemConverter;

using static Brivavel.Most.DarkFlat.Properties.Resources;

namespace Brivavel.Most.DarkFlat
{
    public class GroupImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Each list is built from the normal, highlight and active URIs in that order. Select
        /// relies on this order, so it must be kept when adding a group.
        /// </summary>
        public static Dictionary<string, List<BitmapImage>> Images = new Dictionary<string, List<BitmapImage>>()
        {
            { "Crosshair" , ImageItemConverter.Load(Crosshair_NormalUri, Crosshair_HighlightUri, Crosshair_ActiveUri) },
            { "HudLib"    , ImageItemConverter.Load(HudLib_NormalUri,    HudLib_HighlightUri,    HudLib_ActiveUri) },
            { "ShipIcons" , ImageItemConverter.Load(ShipIcons_NormalUri, ShipIcons_HighlightUri, ShipIcons_ActiveUri) },
            { "ShipShell" , ImageItemConverter.Load(ShipShell_NormalUri, ShipShell_HighlightUri, ShipShell_ActiveUri) },
            { "Other"     , ImageItemConverter.Load(Other_NormalUri,     Other_HighlightUri,     Other_ActiveUri) },
            { "Port"      , ImageItemConverter.Load(Port_NormalUri,      Port_HighlightUri,      Port_ActiveUri) },
            { "UI"        , ImageItemConverter.Load(UInterface_NormalUri,UInterface_HighlightUri,UInterface_ActiveUri) },
            { "Sound"     , ImageItemConverter.Load(Sound_NormalUri,     Sound_HighlightUri,     Sound_ActiveUri) }
        };

        public object Convert(object[] values, System.Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // The choice of both the group entry and the image inside it is left to Select.
            return ImageItemConverter.Select(Images, values);
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
