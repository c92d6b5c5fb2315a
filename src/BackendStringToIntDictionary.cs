using System.Collections.Generic;

/// <summary>
/// A simple dictionary that uses string values as keys.
/// </summary>
public class BackendStringToIntDictionary : Dictionary<string, int>, IEncodable, IDecodable, IFullyEncodable, IVersioned
{
	/// <summary>
	/// Add throws on a duplicate key, so the source dictionary's key uniqueness is relied upon.
	/// </summary>
	public BackendStringToIntDictionary(Dictionary<string, int> baseValues)
	{
		foreach (KeyValuePair<string, int> kvp in baseValues)
		{
			Add(kvp.Key, kvp.Value);
		}
	}

    /// Encode the contents of the dictionary into NetworkEncoder.
    public void Encode(NetworkEncoder encoder)
	{
		foreach (KeyValuePair<string, int> element in this)
		{
			// Each entry is written as its own key, so the dictionary is encoded flat with no
			// count or version field.
			encoder.Write(element.Key.ToString(), element.Value);
		}
	}

    // Decode a blob from the server.
    public void Decode(NetworkDecoder decoder)
	{
		// Every key in the current section is read as an int; Add throws if one is already
		// present.
		List<string> keys = decoder.GetSectionKeys();
		foreach (var key in keys)
		{
			int value = decoder.ReadInt(key);
			Add(key, value);
		}
	}

    // The current version is the default version.
    public bool IsVersioned(out int version)
	{
		// Returning false means no version number is written for this type.
		version = -1;
		return false;
	}
}
