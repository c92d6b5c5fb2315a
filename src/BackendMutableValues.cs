using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValidationExtensions;

/// <summary>
/// A collection of mutable bits and pieces associated with players that the backend maintains.   The format is a {player ID => values} map
/// </summary>
/// <remarks>@see IEncodable, IDecodable, IValidatable</remarks>
public class BackendMutableValues : Dictionary<AccountId, BackendPlayerMutableValue>, IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned
{
#region Public Methods

    public BackendMutableValues()
	{
	}

#endregion Public Methods

#region IValidatable

    /// <summary>
    /// <see cref="IValidatable.Valid"/>
    /// </summary>
    bool IValidatable.Valid()
    {
        // Every player value must pass its own check; the assert stops debug builds on the first
        // invalid map, while release builds just return false.
        bool valid = Values.IsValidList();
        Debug.Assert(valid);
        return valid;
    }

#endregion // IValidatable

#region IEncodable

    /// <summary>
    /// <see cref="IEncodable.Encode"/>
    /// </summary>
    public void Encode(NetworkEncoder encoder)
	{
		// Each entry is written under the account ID's string form, so Decode can rebuild the key
		// from the section key alone.
		foreach (var item in this)
		{
			encoder.Write(item.Key.ToString(),item.Value);
		}
	}
	
#endregion
	
#region IDecodable
    /// <summary>
    /// <see cref="IDecodable.Decode"/>
    /// </summary>
    public void Decode(NetworkDecoder decoder)
	{
		// One section key per player; Add throws if two keys produce equal AccountIds, so
		// duplicate keys in the payload fail the decode.
		var entries = decoder.GetSectionKeys();
		
		foreach (var entry in entries)
		{
			var item = decoder.Read<BackendPlayerMutableValue>(entry);
			// Entries are added to the existing contents, so decoding into a non-empty map throws
			// on any account already present.
			Add(new AccountId(entry), item);
		}
	}
#endregion

#region Public methods
    public BackendMutableValues Clone()
    {
        BackendMutableValues newMutables = new BackendMutableValues();

        foreach (var entry in this)
        {
            // Both key and value are rebuilt, so changes to the clone's scores never reach the
            // source map.
            newMutables[new AccountId(entry.Key.ToString())] = entry.Value.Clone();
        }

        return newMutables;
    }
#endregion

    /// <summary>
    /// See: <see cref="IVersioned.IsVersioned"/>
    /// </summary>
    public bool IsVersioned(out int version)
    {
        // Versioning currently is maintained in BackendPlayer etc which are selectively omitted from encoding/decoding on mutables
        version = -1;
        // Returning false keeps the encoder from writing a version marker for this map.
        return false;
    }
}
