/*
 * Treats two installed-mod view models as equal when their names match, ignoring case under the
 * invariant culture.
 */
namespace Brivavel.Most.DarkFlat.Helpers.Comparers
{
	using Brivavel.Most.DarkFlat.Modifications.Installed.Item;
	using System.Collections.Generic;

	/// <summary>
	/// Equality by name, ignoring case with the invariant culture.
	/// </summary>
	public class NameComparer : IEqualityComparer<ViewModel>
	{
		public int GetHashCode(ViewModel item)
		{
			if (item == null)
				return 0;

			// The hash comes from the same case-insensitive comparer that Equals uses, so names
			// differing only in case hash alike.
			return System.StringComparer.InvariantCultureIgnoreCase.GetHashCode(item.Name);
		}

		public bool Equals(ViewModel x1, ViewModel x2)
		{
			// Two nulls, or the same instance, are equal here.
			if (x1 == x2)
			{
				return true;
			}
			else if (x1 == null || x2 == null)
			{
				return false;
			}
			else
			{
				return x1.Name.Equals(x2.Name, System.StringComparison.InvariantCultureIgnoreCase);
			}
		}
	}
}
