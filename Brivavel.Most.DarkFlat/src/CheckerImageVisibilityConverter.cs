/*
 * Binding converter that hides the check-state image when the bound value counts as true and shows
 * it otherwise.
 */
using System.Windows;
using System.Windows.Data;

using ImageItemConverter = Talritra.Control.Converters.ImageItemConverter;

namespace Brivavel.Most.DarkFlat
{
    public class CheckerImageVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // The mapping is inverted: a value that AsBoolean reads as true gives Collapsed, and
            // false gives Visible.
            return ImageItemConverter.AsBoolean(value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
