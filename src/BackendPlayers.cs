/*
 * Maps account ids to BackendPlayer records, each encoded as a nested entry keyed by the account
 * id's string form. Decode rebuilds the map from those keys; Valid and Playable check every
 * player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using ValidationExtensions;

/// <remarks>@see IEncodable, IDecodable, IValidatable</remarks>
public class BackendPlayers : Dictionary<AccountId, BackendPlayer>, IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned
{
    public BackendPlayers()
    {
    }

    public bool IsVersioned(out int version)
    {
        version = -1;
        return false;
    }

    public bool Valid()
    {
        bool valid = Values.IsValidList();
        Debug.Assert(valid);
        return valid;
    }

	public void Encode(NetworkEncoder encoder)
	{
		foreach (var item in this)
		{
			encoder.Write(item.Key.ToString(), item.Value);
		}
	}
	
	/// <summary>
	/// Each section key is both the AccountId and the key of that player's record; Dictionary.Add
	/// throws on a key already present, so decoding into a non-empty map can fail.
	/// </summary>
	public void Decode(NetworkDecoder decoder)
	{
		var entries = decoder.GetSectionKeys();
		
		foreach (var entry in entries)
		{
			var item = decoder.Read<BackendPlayer>(entry);
			Add(new AccountId(entry), item);
		}
	}

    public bool Playable()
    {
        // Passes only when no player fails Playable, so every player needs a valid deck.
        bool playable = ((IValidatable)this).Valid() &&
                        Values.Any(player => !player.Playable()) == false;
        Debug.Assert(playable);
        return playable;
    }

    public override string ToString()
    {
        IEnumerable<BackendPlayer> valueEnumerable = Values;

        if(Values == null)
        {
            valueEnumerable = Enumerable.Empty<BackendPlayer>();
        }

        // Shows the count and at most the first two players; a missing one is null and formats as
        // empty text.
        return string.Format("BackendPlayers:\n\t" +
                                                "Values.Count = {0}\n\t" +
                                                "Values[0] = {1}\n\t" +
                                                "Values[1] = {2}",
                                                valueEnumerable.Count(),
                                                valueEnumerable.ElementAtOrDefault(0),
                                                valueEnumerable.ElementAtOrDefault(1));
    }
}
