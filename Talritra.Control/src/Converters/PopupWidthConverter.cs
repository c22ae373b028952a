/*
 * Turns a width into a left-only margin, for example 120 into Thickness(120, 0, 0, 0).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Talritra.Control.Converters
{
    public class PopupWidthConverter : IMultiValueConverter
    {
        static PopupWidthConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness value = PopupWidthConverter.DefaultThickness;
            // Empty input, or a first value that is not a double, leaves DefaultThickness, which
            // is never assigned and so is all zeros.
            if (values != null && values.Length != 0)
            {
                var width = values[0] as double?;
                if (width != null)
                {
                    value = new Thickness(width.Value, .0, .0, .0);
                }
            }

            return value;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        static Thickness DefaultThickness;
    }
}
