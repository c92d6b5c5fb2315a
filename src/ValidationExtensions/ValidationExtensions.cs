using System.Collections.Generic;

namespace ValidationExtensions
{
	public static class Extensions
	{
		/// <summary>
		/// False for a missing list or any missing or invalid entry; an empty list is valid.
		/// </summary>
		public static bool IsValidList<T>(this IEnumerable<T> list) where T : IValidatable
		{
			if (list == null)
			{
				return false;
			}
			foreach (T item in list)
			{
				if (item == null || !item.Valid())
				{
					return false;
				}
			}
			return true;
		}

		public static bool IsValidArray<T>(this T[] array) where T : IValidatable
		{
			return IsValidList(array);
		}

		public static bool IsNullOrValid(this IValidatable item)
		{
			return item == null || item.Valid();
		}
	}
}
