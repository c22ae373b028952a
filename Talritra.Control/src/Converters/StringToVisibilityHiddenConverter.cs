/*
 * Maps a bound value to Hidden when it is not a non-empty string, and to Visible otherwise. A
 * hidden element keeps its layout space while invisible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Talritra.Control.Converters
{
    public class StringToVisibilityHiddenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast yields null for anything that is not a string, so a number or other
            // object is hidden just like an empty string.
            if (string.IsNullOrEmpty(value as string))
                return Visibility.Hidden;

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
