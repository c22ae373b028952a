/*
 * Tells a multi-binding whether its first two bound values are equal, and gives false while any
 * bound value is null or DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Talritra.Control.Converters
{
    public class EqualityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Any(val => val == null || val == DependencyProperty.UnsetValue))
            {
                return false;
            }
            // Only the first two values are compared, using the first value's Equals method. Any
            // further values count only toward the null and unset check above.
            return values[0].Equals(values[1]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
