/*
 * Map a bool to Visibility in four variants: the plain pair shows the element on true, the
 * inverted pair hides it on true. Each pair differs only in whether the hidden state is Collapsed,
 * which frees layout space, or Hidden, which keeps it. Any non-bool value, including null, gets
 * the false result. ConvertBack throws in every one, so they suit one-way bindings only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Talritra.Control.Converters
{
    #region Visibility Converters

    public class CollapsedVisibilityConverter : IValueConverter
    {
        // Конвертитор. Если условия соблюдаются, то элемент становится видимым
        public object Convert(
            object value,
            Type type,
            object parameter,
            CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;

            // The type check keeps null or an unset binding value from throwing on the unbox; such
            // values yield Collapsed.
            if (value is bool)
            {
                if ((bool)value)
                {
                    result = Visibility.Visible;
                }
            }

            return result;
        }

        /// <summary>
        /// Throws on any call, so bindings using this converter must not write back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class HiddenVisibilityConverter : IValueConverter
    {
        // Конвертитор. Если условия соблюдаются, то элемент становится видимым
        public object Convert(
            object value,
            Type type,
            object parameter,
            CultureInfo culture)
        {
            // Hidden keeps the element's layout space, so surrounding content does not shift when
            // it disappears.
            Visibility result = Visibility.Hidden;

            if (value is bool)
            {
                if ((bool)value)
                {
                    result = Visibility.Visible;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class InvertedCollapsedVisibilityConverter : IValueConverter
    {
        // Конвертитор. Если условия соблюдаются, то элемент становится невидимым
        public object Convert(
            object value,
            Type type,
            object parameter,
            CultureInfo culture)
        {
            // Visible is the default here, so a null or non-bool value shows the element.
            Visibility result = Visibility.Visible;

            if (value is bool)
            {
                if ((bool)value)
                {
                    result = Visibility.Collapsed;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class InvertedHiddenVisibilityConverter : IValueConverter
    {
        // Конвертитор. Если условия соблюдаются, то элемент становится невидимым
        public object Convert(
            object value,
            Type type,
            object parameter,
            CultureInfo culture)
        {
            // True gives Hidden; false or a non-bool gives Visible.
            Visibility result = Visibility.Visible;

            if (value is bool)
            {
                if ((bool)value)
                {
                    result = Visibility.Hidden;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    #endregion
}
