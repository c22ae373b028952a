/*
 * Maps a bound value to Collapsed when it is not a non-empty string, and to Visible otherwise. A
 * collapsed element gives up its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Talritra.Control.Converters
{
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast yields null for anything that is not a string, so a number or other
            // object collapses just like an empty string.
            if (string.IsNullOrEmpty(value as string))
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
