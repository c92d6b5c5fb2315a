using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MathUtil
{
	/// <summary>
	/// Holds the ref forms of TryParse. C# allows no out and ref overloads with the same parameters
	/// in one class, so they live in the base of Enum and are still reached as Enum.TryParse.
	/// </summary>
	public abstract class EnumParsing
	{
		/// <summary>
		/// Leaves result untouched when the text names no value.
		/// </summary>
		public static bool TryParse<T>(string value, bool ignoreCase, ref T result) where T : struct
		{
			T parsed;
			if (System.Enum.TryParse<T>(value, ignoreCase, out parsed))
			{
				result = parsed;
				return true;
			}
			return false;
		}

		public static bool TryParse<T>(string value, ref T result) where T : struct
		{
			return TryParse<T>(value, false, ref result);
		}
	}

	public abstract class Enum : EnumParsing
	{
		public static bool TryParse<T>(string value, bool ignoreCase, out T result) where T : struct
		{
			return System.Enum.TryParse<T>(value, ignoreCase, out result);
		}

		public static bool TryParse<T>(string value, out T result) where T : struct
		{
			return System.Enum.TryParse<T>(value, out result);
		}

		/// <summary>
		/// Inclusive at both ends.
		/// </summary>
		public static bool InRange(int value, int min, int max)
		{
			return min <= value && value <= max;
		}

		public static IEnumerable<T> GetValues<T>() where T : struct
		{
			return System.Enum.GetValues(typeof(T)).Cast<T>();
		}

		/// <summary>
		/// Finds the attribute of type A on the enum value's declaration.
		/// </summary>
		public static bool LookupAttribute<T, A>(T value, out A attribute) where T : struct where A : Attribute
		{
			var field = typeof(T).GetField(value.ToString());
			attribute = field != null ? (A)Attribute.GetCustomAttribute(field, typeof(A)) : null;
			return attribute != null;
		}
	}

	public static class Vector
	{
		/// <summary>
		/// A vector with each component drawn from -range to range.
		/// </summary>
		public static Vector3 RandomVector3(float range)
		{
			return new Vector3(UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range));
		}
	}
}
