using System;
using System.Collections;
using System.Linq;
using System.Windows.Data;

namespace Brivavel.Most.DarkFlat.Converters
{
	/// <summary>
	/// Конвертер коллекции в коллекцию с указанным количеством элементов и последним актуальным значением.
	/// 1) Параметр value[0] источник коллекций
	/// 2) Параметр value[1] предполагаемое количество элементов +1,
	///    если не задано, то по умолчанию равно 50,
	///    если задано <= 0, возвращается исходное значение
	/// 3) value[2] значение для элемента коллекции
	/// </summary>
	public class ItemSourceCountFilterConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Input that is not a collection comes back unchanged.
			if (!(value[0] is ICollection array))
			{
				return value[0];
			}

			// Defaults to 50 when value[1] is null or not an int.
			int count = 50;
			if (value[1] != null)
			{
				if (value[1] as int? != null)
				{
					count = (int)value[1];
				}
			}

			// A count below 1 disables the limit.
			if (count < 1)
			{
				return array;
			}

			if (array.Count <= count)
			{
				return array;
			}

			// For example, with count 50 and 60 items, the first 49 are kept and value[2] is added
			// as the 50th. With 50 or fewer items, the collection is returned as it is.
			return array.Cast<object>().Take(count - 1).Concat(new object[] { value[2] }).ToList();
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
