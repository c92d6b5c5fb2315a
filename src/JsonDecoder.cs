/*
 * Decodes a parsed JSON tree by keeping a stack of open sections. The constructor pushes the root,
 * ReadSection pushes a nested dictionary and CloseSection pops it, so Read and GetSectionKeys
 * always look at the innermost open one. Each ReadSection that returns true needs one matching
 * CloseSection.
 */
using System.Collections.Generic;

/// <summary>
/// Reads a parsed JSON object: nested objects as string-keyed dictionaries, arrays as lists or
/// object arrays, numbers in any numeric type.
/// </summary>
public class JsonDecoder : NetworkDecoder
{
	private readonly Stack<IDictionary<string, object>> m_sections = new Stack<IDictionary<string, object>>();

	public JsonDecoder(IDictionary<string, object> values)
	{
		m_sections.Push(values);
	}

	public override object Read(string label)
	{
		object value;
		return m_sections.Peek().TryGetValue(label, out value) ? value : null;
	}

	public override bool ReadSection(string label)
	{
		var section = Read(label) as IDictionary<string, object>;
		if (section == null)
		{
			return false;
		}
		m_sections.Push(section);
		return true;
	}

	public override List<string> GetSectionKeys()
	{
		return new List<string>(m_sections.Peek().Keys);
	}

	public override void CloseSection()
	{
		m_sections.Pop();
	}

	public override T[] ReadArray<T>(string label)
	{
		var entries = Read(label) as System.Collections.IEnumerable;
		if (entries == null)
		{
			return null;
		}
		var decoded = new List<T>();
		foreach (object entry in entries)
		{
			T item = new T();
			// Each entry is decoded by its own decoder rooted at that entry; an entry that is not
			// a string-keyed dictionary makes this cast throw.
			item.Decode(new JsonDecoder((IDictionary<string, object>)entry));
			decoded.Add(item);
		}
		return decoded.ToArray();
	}
}
