using System.Linq;

/// <summary>
/// Writes labelled values into a message for the backend or a file. A versioned object writes its
/// version under "v" first, which NetworkDecoder.ReadVersion gives back.
/// </summary>
public abstract class NetworkEncoder
{
	public abstract void Write(string label, object value);

	public void WriteVersion(IVersioned versioned)
	{
		int version;
		if (versioned.IsVersioned(out version))
		{
			Write("v", version);
		}
	}

	public void WriteArray(string label, IEncodable[] values)
	{
		Write(label, values);
	}

	/// <summary>
	/// Each entry goes out as its text, e.g. the ID strings of an AccountId array.
	/// </summary>
	public void WriteStringArray(string label, object[] values)
	{
		Write(label, values == null ? null : values.Select(value => value == null ? null : value.ToString()).ToArray());
	}
}
