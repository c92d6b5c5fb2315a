using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Reads labelled values from the current section of a message. A missing value reads as -1 for
/// numbers, false, or null; ReadVersion gives -1 for an unversioned section.
/// </summary>
public abstract class NetworkDecoder
{
	/// <summary>
	/// The raw value under the label in the current section, or null.
	/// </summary>
	public abstract object Read(string label);

	/// <summary>
	/// Enters the object under the label; false, staying put, when there is none.
	/// </summary>
	public abstract bool ReadSection(string label);

	public abstract List<string> GetSectionKeys();

	public abstract void CloseSection();

	/// <summary>
	/// Decodes each entry of an array of objects. Entries are kept whether valid or not, so
	/// callers can judge the whole array.
	/// </summary>
	public abstract T[] ReadArray<T>(string label) where T : class, IDecodable, IValidatable, new();

	public int ReadVersion()
	{
		return ReadInt("v");
	}

	public int ReadInt(string label)
	{
		object value = Read(label);
		return value == null ? -1 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public bool ReadBool(string label)
	{
		object value = Read(label);
		return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
	}

	public float ReadFloat(string label)
	{
		object value = Read(label);
		return value == null ? -1f : Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	public string ReadString(string label)
	{
		object value = Read(label);
		return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public string[] ReadStringArray(string label)
	{
		IEnumerable values = Read(label) as IEnumerable;
		return values == null || values is string ? null : values.Cast<object>().Select(value => value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>
	/// Decodes the object under the label; null when it is missing or not valid.
	/// </summary>
	public T Read<T>(string label) where T : class, IDecodable, IValidatable, new()
	{
		if (!ReadSection(label))
		{
			return null;
		}
		T decoded = new T();
		decoded.Decode(this);
		CloseSection();
		return decoded.Valid() ? decoded : null;
	}
}
