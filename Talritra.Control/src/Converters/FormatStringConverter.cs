using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Talritra.Control.Converters
{
    /// <summary>
    /// Multi-binding converter: values[0] is a format string and values[1] a sequence of string
    /// arguments; a single value passes through unchanged.
    /// </summary>
    public class FormatStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object value = null;

            if(values != null)
            {
                // Any count other than one or two yields null, as does a null values array.
                switch(values.Count())
                {
                    case 1:
                        value = values[0];
                        break;
                    case 2:
                        value = values[0] as string;
                        // Anything that is not an IEnumerable<string> gives null arguments, and
                        // then value stays the format string itself, unformatted.
                        string[] arguments = (values[1] as IEnumerable<string>)?.ToArray();

                        if (value != null && arguments != null)
                        {
                            // String arrays are covariant, so the string[] itself serves as the
                            // params array, e.g. "{0} of {1}" with ["3","5"] gives "3 of 5".
                            // Throws FormatException if the string has more placeholders than
                            // arguments.
                            value = string.Format(value as string, arguments);
                        }
                        break;
                    default:
                        break;
                }
            }
            
            return value;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Метод парсит строку форматирования и связывает со значениями из представления модели
        /// </summary>
        /// <param name="view">Представление содержащее формат-строку</param>
        /// <param name="formatStringProperty">Свойство представления (dependency property), где содержится формат-строка</param>
        /// <param name="argumentsProperty">Свойство представления (dependency property), где содержится список аргументов формат-строки</param>
        /// <param name="parameter">Значение, которое должно содержать формат-строку</param>
        public static void ParseAndBindFormatString(FrameworkElement view
            , DependencyProperty formatStringProperty
            , DependencyProperty argumentsProperty
            , object parameter)
        {
            List<string> dataProperties = null;
            // When the parameter is neither a resource key nor a string, it is tried as a list
            // whose first item is the format.
            if (!BindFormatString(view, formatStringProperty, parameter))
            {
                dataProperties = (parameter as IEnumerable<string>)?.ToList(); // Если форматная строка не задана, то далее в параметрах может быть она
                if (dataProperties != null && dataProperties.Count > 0)
                {
                    // Первый элемент может содержать формат-строку и следовательно, отсутствующую в списке аргументов
                    parameter = dataProperties.ElementAt(0);
                    // The format is removed so the remaining items line up with placeholders {0},
                    // {1} and so on.
                    dataProperties.RemoveAt(0);
                    BindFormatString(view, formatStringProperty, parameter);
                    // Arguments are set only on this path; a plain string or resource parameter
                    // leaves argumentsProperty untouched.
                    view.SetValue(argumentsProperty, dataProperties);
                }
            }
        }

        /// <summary>
        /// Returns true only if the parameter was bound, either as a resource reference or as a
        /// literal string.
        /// </summary>
        public static bool BindFormatString(FrameworkElement view, DependencyProperty dp, object parameter)
        {
            bool isResourceString = IsResourceString(parameter);
            if (isResourceString)
            {
                // A resource reference keeps the property updated if the resource is replaced at
                // run time.
                view.SetResourceReference(dp, parameter);
            }
            else if (isResourceString = parameter is string)
            {
                view.SetValue(dp, parameter);
            }
            return isResourceString;
        }

        /// <summary>
        /// Определяет является ли параметр ссылкой на ресурс
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static bool IsResourceString(object parameter)
        {
            // With no running Application every parameter counts as a non-resource.
            return System.Windows.Application.Current?.TryFindResource(parameter) != null;
        }
    }
}
