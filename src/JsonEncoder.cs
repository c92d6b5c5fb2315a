using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fills a dictionary with JSON-ready values: encodable objects and other dictionaries become
/// nested dictionaries, lists become object arrays, enums their numbers, timestamps ISO 8601 text,
/// and identifiers their ID strings.
/// </summary>
public class JsonEncoder : NetworkEncoder
{
	private readonly IDictionary<string, object> m_values;

	public JsonEncoder(IDictionary<string, object> values)
	{
		m_values = values;
	}

	public override void Write(string label, object value)
	{
		m_values[label] = ToJson(value);
	}

	private static object ToJson(object value)
	{
		if (value == null || value is string)
		{
			return value;
		}
		if (value is IEncodable)
		{
			var values = new Dictionary<string, object>();
			((IEncodable)value).Encode(new JsonEncoder(values));
			return values;
		}
		if (value is Enum)
		{
			return Convert.ToInt32(value);
		}
		if (value is DateTimeOffset)
		{
			return ((DateTimeOffset)value).ToString("o");
		}
		if (value is IDictionary)
		{
			var values = new Dictionary<string, object>();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				values[entry.Key.ToString()] = ToJson(entry.Value);
			}
			return values;
		}
		if (value is IEnumerable)
		{
			var list = new List<object>();
			foreach (object item in (IEnumerable)value)
			{
				list.Add(ToJson(item));
			}
			return list.ToArray();
		}
		return value is IConvertible ? value : value.ToString();
	}
}
