/*
 * Holds the client-side copy of the player's server profile and layers inventory, counters, deck
 * configs and a recently-purchased list on top of it. The profile is built from a cloned
 * BackendPublicProfile through InitFromServer, or restored through ISerializable, where the
 * backend is stored as an encoded string next to the last auth network and token. Inventory reads
 * fall back to an empty dictionary when none is set, while writes go straight to
 * Backend.Inventory. The recently-purchased list is loaded lazily from the disk cache on first use
 * and written back after each change, and deck config updates store the whole profile to the
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// Used on the client to describe the current player
/// </summary>
[Serializable]
public class PlayerProfile : ISerializable
{
	public PlayerProfile(BackendPublicProfile backend)
	{
		InitFromServer(backend);
	}

	/// <summary>
	/// Any exception while reading is logged and swallowed, so the profile keeps whatever was set
	/// before the failure; if decoding fails, Backend stays null and the auth fields keep their
	/// defaults.
	/// </summary>
	public PlayerProfile(SerializationInfo info, StreamingContext context)
	{
		try
		{
			info.GetValue("Version", typeof(int));
			Backend = Util.Decode<BackendPublicProfile>(info.GetString("BackendPublicProfile"));

			string authNetwork = (string)info.GetValue("LastAuthenticationNetwork", typeof(string));
			// The comparison ignores case because GetObjectData writes the enum name, so
			// "Facebook" matches here. Only Facebook restores the cached token; every other
			// network resets it to empty.
			if(string.Compare("facebook", authNetwork, true) == 0)
			{
				LastPreFrictionlessAuthNetwork = PreFrictionlessAuthNetwork.Facebook;
				LastPreFrictionlessCachedAuthenticationToken = (string)info.GetValue("LastAuthenticationToken", typeof(string));
			}
			else if(string.Compare("gamecenter", authNetwork, true) == 0)
			{
				LastPreFrictionlessAuthNetwork = PreFrictionlessAuthNetwork.GameCenter;
				LastPreFrictionlessCachedAuthenticationToken = string.Empty;
			}
			else // unknown auth network
			{
				LastPreFrictionlessAuthNetwork = PreFrictionlessAuthNetwork.Unknown;
				LastPreFrictionlessCachedAuthenticationToken = string.Empty;
			}
		}
		catch(Exception exception)
		{
			UnityEngine.Debug.Log(exception.Message + exception.StackTrace);
		}
	}

	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("Version", Version);
		info.AddValue("BackendPublicProfile", Util.Encode(Backend));
		info.AddValue("LastAuthenticationToken", LastPreFrictionlessCachedAuthenticationToken);
		info.AddValue("LastAuthenticationNetwork", LastPreFrictionlessAuthNetwork.ToString());

		// Keep these around for debugging ease.  We don't really rely upon them.
		info.AddValue("DisplayName", Backend != null ? Backend.DisplayName : string.Empty);
		info.AddValue("AvatarIdString", Backend != null ? Backend.AvatarId.ToString() : string.Empty);
	}

	public readonly int Version = 11;
	
	public string LastPreFrictionlessCachedAuthenticationToken = String.Empty;
	public PreFrictionlessAuthNetwork LastPreFrictionlessAuthNetwork;

	
	// For reasons of receipts.
	public List<string> UnredeemedStoreReceipts = new List<string>();

	public BackendPublicProfile Backend { get; private set; }
	
	/// <summary>
	/// Throws unless Backend is set and valid. If the avatar lookup yields nothing or something
	/// other than an AvatarDefinition, the as-cast gives null and GetDeckConfigForAvatar falls back
	/// to the default avatar.
	/// </summary>
	public DeckConfig ActiveDeckConfig
	{
		get
		{
			if(Backend == null)
			{
				throw new System.Exception("Cannot get ActiveDeckConfig without a BackendPublicProfile");
			}
			else if(!((IValidatable)Backend).Valid())
			{
				throw new System.Exception("Cannot get ActiveDeckConfig without a valid BackendPublicProfile: " + Backend.ToString());
			}			

			return GetDeckConfigForAvatar(GameSession.Products.FindItemDefinition(Backend.AvatarId) as AvatarDefinition);
		}
	}

	public Dictionary<ItemId, BackendItem> Inventory
	{
		get
		{
			// Backend must already be set; there is no null check on it here.
			Dictionary<ItemId, BackendItem> inventory = Backend.Inventory;
			if(inventory == null)
			{
				UnityEngine.Debug.LogError("Inventory is not initialized!");
				// The replacement dictionary is not stored on Backend, so entries added to it are
				// lost; OnItemAcquired and SetItem write to Backend.Inventory directly.
				inventory = new Dictionary<ItemId, BackendItem>();
			}
			return inventory;
		}
	}

	public IEnumerable<BackendItem> UnlockedItems
	{
		get { return Inventory.Values; }
	}
	
	public void SetGold(int newValue) { Backend.Gold = newValue; }
	
	private RecentlyPurchased m_recentlyPurchased = null;

	// ------------ optimized for efficient lookup -------------- 
	public bool IsUnlocked( ItemId itemId )
	{
		// valid id?
		if (itemId == null) // might be "explicit"
		{
		  return false;
		}
    
		// check version data from server for count...
		BackendItem item;
		// An item that is present with a count of 0 counts as locked, the same as a missing item.
		if (this.Inventory.TryGetValue( itemId, out item ) )
		{
			bool result = (item.Count > 0);
			return result;
		}

		return false;
	}
	
	// Called when you acquire an item directly from the server...
	internal void OnItemAcquired( BackendItem newItem )
	{
		// Null items and counts of zero or less are ignored. Counts add up: owning 2 and acquiring
		// 3 replaces the entry with a new BackendItem of count 5.
		if ((newItem != null) && (newItem.Count > 0))
		{
			int newCount = newItem.Count;
			
			BackendItem itemInMap;
			if (this.Backend.Inventory.TryGetValue(newItem.ItemId, out itemInMap) == true)
			{
				newCount += itemInMap.Count;
			}

			this.Backend.Inventory[newItem.ItemId] = new BackendItem(newItem.ItemId, newCount);
		}
	}

	// Explicit call to set this data.
	public void SetItem( BackendItem sourceItem )
	{
		if (sourceItem != null)
		{
			// Unlike OnItemAcquired, this replaces the entry outright rather than adding to its
			// count.
			Backend.Inventory[ sourceItem.ItemId ] = sourceItem;
		}
	}

	public void InitFromServer(BackendPublicProfile backend)
	{
		this.Backend = backend.Clone();
	}

	public int GetCounter(BackendPublicProfile.PlayerCounters counter)
	{
		string counterId = counter.ToString();
		
		if (this.Backend.Counters == null)
		{
			return 0;
		}
		else
		{
			// Counters hold object values, so the stored value goes through Convert.ToInt32; a
			// missing key or missing dictionary reads as 0.
			return this.Backend.Counters.ContainsKey(counterId) ? Convert.ToInt32(this.Backend.Counters[counterId]) : 0;
		}
	}

	public void SetCounter(BackendPublicProfile.PlayerCounters counter, int stat)
	{
		if (this.Backend.Counters == null)
		{
			this.Backend.Counters = new Dictionary<string, object>();	
		}
		string counterId = counter.ToString();
		if (this.Backend.Counters.ContainsKey(counterId) == true)
		{
			this.Backend.Counters[counterId] = stat;
		}
		else
		{
			this.Backend.Counters.Add(counterId, stat);
		}
	}

	public void IncCounter(BackendPublicProfile.PlayerCounters counter)
	{
		string counterId = counter.ToString();
		if (this.Backend.Counters == null)
		{
			this.Backend.Counters = new Dictionary<string, object>();
		}
		if (this.Backend.Counters.ContainsKey(counterId) == true)
		{
			// A stored 4 becomes 5; a counter not yet present starts at 1.
			this.Backend.Counters[counterId] = Convert.ToInt32(this.Backend.Counters[counterId]) + 1;
		}
		else
		{
			this.Backend.Counters.Add(counterId, 1);
		}
	}


	// The "big" profile structure is HUD-specific. We're loading this quickly just to ensure things look decent before staring the login/profile fetch process.
	public static PlayerProfile LoadCachedProfile()
	{
		// Keyed by the last account id and kept in the category that is not retained after an
		// update, so this may return nothing after an update.
		return DiskCache.Load<PlayerProfile>(PlayerGameSettingsManager.Instance.LastAccountId, DiskCache.Category.NotRetainedAfterUpdate);
	}

	public void DebugAddCards(CardDefinition card, int count)
	{
		if (count > 0)
		{
			BackendItem createdCards = new BackendItem(card.Id, count);	
			// Adds to GameSession.Profile, not necessarily this instance.
			GameSession.Profile.OnItemAcquired(createdCards);
		}
	}

	private RecentlyPurchased PurhcaseHistory
	{
		get
		{
			// Loaded once per instance from the retained category under the local account id; a
			// fresh empty list is used when nothing is cached.
			if (m_recentlyPurchased == null)
			{
				m_recentlyPurchased = DiskCache.Load<RecentlyPurchased>(GameSession.LocalAccountId, DiskCache.Category.RetainedAfterUpdate);
				if (m_recentlyPurchased == null)
				{
					m_recentlyPurchased = new RecentlyPurchased();
				}
			}
			return m_recentlyPurchased;
		}
	}

	private void SavePurchaseHistory()
	{
		DiskCache.Store<RecentlyPurchased>(GameSession.LocalAccountId, PurhcaseHistory, DiskCache.Category.RetainedAfterUpdate);
	}

	public bool IsRecentlyPurchased(ItemId item)
	{
		return PurhcaseHistory.Items.Contains(item);
	}
	
	public void AddRecentlyPurchased(ItemId item)
	{
		if (item != null)
		{
			var purchases = PurhcaseHistory;
			// Duplicates are skipped, and the disk write happens only when the list actually
			// changes.
			if (!purchases.Items.Contains(item))
			{
				purchases.Items.Add(item);
				SavePurchaseHistory();
			}
		}
	}

	public void RemoveRecentlyPurchased(ItemId item)
	{
		var purchases = PurhcaseHistory;
		if (purchases.Items.Contains(item))
		{
			purchases.Items.Remove(item);
			SavePurchaseHistory();
		}
	}

	/// <summary>
	/// A null avatar becomes the default avatar. Missing avatar data or a non-Customized config
	/// yields a freshly built default deck; a Customized config that fails validation throws.
	/// </summary>
	public DeckConfig GetDeckConfigForAvatar(AvatarDefinition avatarDefinition)
	{
		if (avatarDefinition == null)
		{
			avatarDefinition = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefaultAvatar;
		}

		DeckConfig deckConfig = null;
		BackendAvatarData avatarData = Backend.FindAvatarData(avatarDefinition.Id);
		if (avatarData != null)
		{
			deckConfig = avatarData.Config;
		}

		if (deckConfig == null || deckConfig.Type != DeckConfig.ConfigType.Customized)
		{
			// Default or missing config means our default deck vs avatar.
			return DeckConfig.BuildDefaultDeckConfig(avatarDefinition);
		}
		else if (!((IValidatable)deckConfig).Valid())
		{
			throw new Exception( string.Format("Attempting to get invalid deck config for ItemID '{0}': {1}", avatarDefinition.Id, deckConfig.ToString()) );
		}

		return deckConfig;
	}

	public void UpdateDeckConfig( ItemId avatarItemId, DeckConfig deckConfig )
	{
		// If no avatar data exists for the id, nothing changes and nothing is stored.
		var avatarData = Backend.FindAvatarData( avatarItemId );
		if ( avatarData != null )
		{
			avatarData.Config = deckConfig;
			// Stores the whole profile so the cached copy that LoadCachedProfile reads reflects
			// the new deck.
			DiskCache.Store<PlayerProfile>( GameSession.LocalAccountId, this, DiskCache.Category.NotRetainedAfterUpdate );
		}
    }
	
	public int GetNumCardsInCollection(CardDefinition cardDefinition)
	{
		int cardCount = 0;
		BackendItem item;
		// Reads GameSession.Profile's inventory rather than this instance's.
		if (cardDefinition != null && GameSession.Profile.Inventory.TryGetValue(cardDefinition.Id, out item))
		{
			cardCount = item.Count;
		}
		
		return cardCount;
	}

	[Serializable]
	private sealed class RecentlyPurchased : ISerializable
	{
		private const int Version = 1;

		public List<ItemId> Items = new List<ItemId>();

		internal RecentlyPurchased() { }

		// IOS requirement.
		private RecentlyPurchased(SerializationInfo info, StreamingContext context)
		{
			// Only version 1 is understood; any other version leaves the list empty.
			int version = info.GetInt32("version");

			Items.Clear();

			if (version == 1)
			{		
				int count = info.GetInt32("ItemCount");
				for (int i = 0; i < count; i++)
				{
					// Items are stored as ItemCount plus keys Item0, Item1 and so on; three items
					// give ItemCount 3 and keys Item0 to Item2, matching GetObjectData.
					ItemId id = (ItemId)info.GetValue(string.Format("Item{0}", i), typeof(ItemId));
					Items.Add(id);
				}
			}
		}

		// IOS requirement.
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("version", Version);
			info.AddValue("ItemCount", Items.Count);
			for (int i = 0; i < Items.Count; ++i)
			{
				info.AddValue(string.Format("Item{0}", i), Items[i]);
			}
		}
	}

    /// <summary>
    /// GetObjectData stores these values by name, and the deserializing constructor matches
    /// "facebook" and "gamecenter" against those names.
    /// </summary>
    public enum PreFrictionlessAuthNetwork
    {
        Unknown,
        [Abbreviation("fb")]Facebook,
        [Abbreviation("gc")]GameCenter
    }
}
