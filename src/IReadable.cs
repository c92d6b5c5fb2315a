/*
 * Declares a reader that looks up values by string label and returns them as typed results, plus a
 * delegate that builds a T from a string-keyed dictionary.
 */
using System.Collections.Generic;

public delegate T SimpleDeserializer<T>(IDictionary<string, object> dictionary);

public interface IReadable
{
	object Read(string label);
	bool ReadBool(string label);
	int ReadInt(string label);
	float ReadFloat(string label);
	string ReadString(string label);
	T Read<T>(string label, SimpleDeserializer<T> pfnCreator);
	/// <summary>
	/// This overload takes no creator, so T must be a class with a parameterless constructor that
	/// implements IDecodable and IValidatable.
	/// </summary>
	T Read<T>(string label) where T : class, IDecodable, IValidatable, new();
	IEnumerable<T> ReadMany<T>(string label, SimpleDeserializer<T> pfnCreator);
}
