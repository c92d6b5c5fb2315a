using System;
using System.Reflection;

/// <summary>
/// A short name for an enum value, used on the wire and in files instead of the value's name.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AbbreviationAttribute : Attribute
{
	public readonly string Abbreviation;

	public AbbreviationAttribute(string abbreviation)
	{
		Abbreviation = abbreviation;
	}

	/// <summary>
	/// The value's abbreviation, or its name when it has none.
	/// </summary>
	public static string GetAbbreviation<T>(T value) where T : struct
	{
		FieldInfo field = typeof(T).GetField(value.ToString());
		AbbreviationAttribute attribute = field != null ? (AbbreviationAttribute)GetCustomAttribute(field, typeof(AbbreviationAttribute)) : null;
		return attribute != null ? attribute.Abbreviation : value.ToString();
	}

	/// <summary>
	/// The value whose abbreviation is given; default(T) when none matches.
	/// </summary>
	public static T GetEnum<T>(string abbreviation) where T : struct
	{
		foreach (T value in Enum.GetValues(typeof(T)))
		{
			if (GetAbbreviation(value) == abbreviation)
			{
				return value;
			}
		}
		return default(T);
	}
}
