/*
 * Holds the client's decoded views of several backend replies: a player's public profile with its
 * per-avatar stats, a purchase result, a crafting recipe, per-player match results and a
 * ladder-match removal result. Replies that derive from BackendResponse take the raw response text
 * and an error in their constructor; when the base reports success and a Payload exists, they wrap
 * it in a JsonDecoder and call their own Decode. Nested objects are decoded through the decoder's
 * Read and ReadArray calls, and a BackendPublicProfile can be nested inside both a purchase reply
 * and match results. Each Decode reads its own version first, so older and newer server formats
 * map onto the same fields. The Clone methods build fresh containers so a copy can be edited
 * without touching the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FacebookAccountId = AccountId;
using GameCenterAccountId = AccountId;
using System.Collections;
using ValidationExtensions;
using UnityEngine;

/// <summary>
/// Encapsulates a reply to a public profile query to the backend services.
/// </summary>
public class BackendPublicProfile : BackendResponse, IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned, ICloneable<BackendPublicProfile> {

    /// <summary>
    /// Decode stores this name when the server sends an empty or missing display name.
    /// </summary>
    public const string DEFAULT_SERVER_DISPLAY_NAME = "Cap";
    public const string DEFAULT_CLIENT_DISPLAY_NAME = "Matey";

    /// <summary>
    /// Passed to the BackendResponse base by the text constructor; Decode itself accepts versions
    /// 1, -1 and 2.
    /// </summary>
    public const int EXPECTED_VERSION = 2;

    /// <summary>
    /// Queries can end up getting any user's profile but it's convenient to treat them all as theirs.
    /// </summary>
    public AccountId CertainAccountId;

    /// <summary>
    /// Never left empty after Decode, which falls back to DEFAULT_SERVER_DISPLAY_NAME.
    /// </summary>
    public string DisplayName;

    /// <summary>
    /// Selects the current avatar, whose entry in AvatarStats feeds AvatarXP, AvatarLevel and
    /// MaxActionPoints.
    /// </summary>
    public ItemId AvatarId;

    public int Wins;
    public int Losses;

    public BackendAchievement[] Achievements;

    /// <summary>
    /// Keyed by item id so that currency lookups such as Gems and Gold are single dictionary hits;
    /// Decode rebuilds it from the "inventory" array, and a later item with the same id replaces an
    /// earlier one.
    /// </summary>
    public Dictionary<ItemId, BackendItem> Inventory;

    /// <summary>
    /// After Decode this holds one entry for each PlayerCounters name, each a boxed int.
    /// </summary>
    public Dictionary<string, object> Counters;

    public int SkillPoints; //ranking
    public int League; //ranking
    public string Division; //ranking
    /// <summary>
    /// Starts at MinValue and keeps that value unless Decode finds a non-empty "last_activity"
    /// string.
    /// </summary>
    public DateTimeOffset LastActivity = DateTimeOffset.MinValue;
    public DateTimeOffset CreatedAt;
    public Dictionary<ItemId, BackendAvatarData> AvatarStats;
    /// <summary>
    /// Integer values keyed by string; scenario star counts are read from here by
    /// GetSinglePlayerStarsForScenario.
    /// </summary>
    public Dictionary<string, int> ClientValues;
    public Dictionary<string, string> Groups;

	/// <summary>
	/// This version 2 field supports arbitrary social networks + abbreviations.
	/// </summary>
	protected Dictionary<SocialNetwork.Brand, AccountId> m_socialAccountIds;

    /// <summary>
    /// Creates every collection except Inventory and Achievements, which stay null until assigned
    /// or decoded.
    /// </summary>
    public BackendPublicProfile() {
        CertainAccountId = AccountId.Default;
        Counters = new Dictionary<string,object>();
        AvatarStats = new Dictionary<ItemId, BackendAvatarData>();
        ClientValues = new Dictionary<string, int>();
        m_socialAccountIds = new Dictionary<SocialNetwork.Brand, AccountId>();
        Groups = new Dictionary<string, string>();
    }

    /// <summary>
    /// Groups is created before Decode because Decode adds entries into the existing dictionary
    /// rather than replacing it.
    /// </summary>
    public BackendPublicProfile(string responseText, BackendError error) : base(responseText, error, BackendPublicProfile.EXPECTED_VERSION) {
        Groups = new Dictionary<string, string>();
        if(Success && Payload != null) {
            Decode(new JsonDecoder(Payload));
        }
    }

    /// <summary>
    /// This version 1 portion of the public profile didn't have any named dictionary.
    /// </summary>
    public static readonly IList<string> VERSION_ONE_SOCIAL_NAMES = 
		new List<string>(new[] { "fbid", "gcid", "gpid", "wlid" }).AsReadOnly();

	/// <summary>
	/// Decode reads exactly these names, in this order, from the "counters" section.
	/// </summary>
	public enum PlayerCounters { TURNS, FRIEND_WINS, FRIEND_LOSSES, BOOSTER_PURCHASES, UNDOS };

	public FacebookAccountId FacebookAccountId
	{
		// TryGetValue sets x to null when there is no Facebook entry, so the getter returns null
		// instead of throwing.
		get{ FacebookAccountId x = null; m_socialAccountIds.TryGetValue(SocialNetwork.Brand.Facebook, out x); return x; }
		set{ m_socialAccountIds[SocialNetwork.Brand.Facebook] = value; }
	}

	public GameCenterAccountId GameCenterAccountId
	{
		get{ GameCenterAccountId x = null; m_socialAccountIds.TryGetValue(SocialNetwork.Brand.GameCenter, out x); return x; }
		set{ m_socialAccountIds[SocialNetwork.Brand.GameCenter] = value; }
	}

	public AccountId GooglePlayAccountId
	{
		get{ AccountId x = null; m_socialAccountIds.TryGetValue(SocialNetwork.Brand.GooglePlay, out x); return x; }
		set{ m_socialAccountIds[SocialNetwork.Brand.GooglePlay] = value; }
	}

	public int AvatarXP
	{
		// Reads the XP of whichever avatar AvatarId currently names, with GetAvatarXP's fallback
		// rules.
		get{ return GetAvatarXP(AvatarId); }
	}

	public int AvatarLevel
	{
		get{ return GetAvatarLevel(AvatarId); }	
	}

    public int Gems {
        get {
            // Gems and Gold are ordinary inventory items whose ids come from the VirtualCurrency
            // value.
            return GetItemCount(VirtualCurrency.gem);
        }
        set {
            SetItemCount(VirtualCurrency.gem, value);
        }
    }

    public int Gold {
        get {
            return GetItemCount(VirtualCurrency.gold);
        }
        set {
            SetItemCount(VirtualCurrency.gold, value);
        }
    }

    /// <summary>
    /// If true, game play metrics will be sent from the client to the backend.
    /// </summary>
    public bool CaptureGameMetrics {
        get;
        private set;
    }
    
    public int GetItemCount(VirtualCurrency currency) {
        return GetItemCount(new ItemId(currency));
    }
    
    public int GetItemCount(ItemId itemId) {
        BackendItem item;
        // A missing item counts as 0 rather than throwing.
        return Inventory.TryGetValue(itemId, out item) ? item.Count : 0;
    }

    void SetItemCount(VirtualCurrency currency, int value) {
        SetItemCount(new ItemId(currency), value);
    }

    /// <summary>
    /// Setting a count for an item that is not yet in the inventory only logs a warning; the item
    /// is still added.
    /// </summary>
    void SetItemCount(ItemId itemId, int value) {
        if (!Inventory.ContainsKey(itemId)) {
            Debug.LogWarning(String.Format("Reference to item '{0}' was not found in the player's inventory", itemId));
        }

        // A new BackendItem replaces the old one instead of updating its Count in place.
        Inventory[itemId] = new BackendItem(itemId, value);
    }

    /// <summary>
    /// Sums star values over the avatar's single-player scenarios, skipping null entries; for
    /// example three scenarios stored as 3, missing and 2 give 5.
    /// </summary>
    public int GetTotalStars(AvatarDefinition avatarDefinition) {
        int sum = 0;
        if (avatarDefinition.SinglePlayerScenarioFiles != null) {
            for (int i = 0; i < avatarDefinition.SinglePlayerScenarioFiles.Count; i++) {
                if (avatarDefinition.SinglePlayerScenarioFiles[i] != null) {
                    sum += GetSinglePlayerStarsForScenario(avatarDefinition, avatarDefinition.SinglePlayerScenarioFiles[i]);
                }
            }
        }

        return sum;
    }

    public int GetSinglePlayerStarsForScenario(AvatarDefinition avatarDefinition, CampaignScenario scenario) {
        string scenarioId = CampaignMatchBuiler.GetScenarioId(avatarDefinition, scenario);
        int stars;
        // When the key is absent TryGetValue sets stars to 0, so unplayed scenarios add nothing.
        ClientValues.TryGetValue(scenarioId, out stars);
        return stars;
    }

    internal void ClearError() {
        SetError(BackendError.None, null);
    }

    #region ICloneable implementation
    /// <summary>
    /// The copy starts from the parameterless constructor, so its collections exist before the
    /// loops below add into them.
    /// </summary>
    public BackendPublicProfile Clone() {
        BackendPublicProfile copy = new BackendPublicProfile();
        copy.CertainAccountId = CertainAccountId;
        foreach (var brand in m_socialAccountIds.Keys)
			copy.SetAccountId(brand, m_socialAccountIds[brand]);
        copy.DisplayName = DisplayName;
        copy.AvatarId = AvatarId;
        copy.Wins = Wins;
        copy.Losses = Losses;
        copy.SkillPoints = SkillPoints;
        copy.League = League;
        copy.Division = Division;
        // Decode leaves CreatedAt at the default year-1 value when parsing fails; this check keeps
        // such a value out of the copy, which then stays at its own default.
        if (CreatedAt.Year > 2000) {
            copy.CreatedAt = CreatedAt;
        }
        
        if (Achievements == null) {
            copy.Achievements = null;
        } else {
            copy.Achievements = new BackendAchievement[Achievements.Length];
            int i = 0;
            foreach (BackendAchievement achievement in Achievements) {
                // Each achievement is rebuilt from its name, progress and timestamp, so the copy's
                // array holds new objects.
                copy.Achievements[i] = new BackendAchievement(achievement.Name, achievement.Progress, achievement.LastUpdateTimestamp);
                i++;
            }
        }
        
        if (Inventory == null) {
            copy.Inventory = null;
        } else {
            copy.Inventory = new Dictionary<ItemId, BackendItem>();
            foreach (var inventoryItem in Inventory) {
                // Items are rebuilt with the same id and count; this is the only form in which
                // inventory entries are copied.
                copy.Inventory[inventoryItem.Key] = new BackendItem(inventoryItem.Key, inventoryItem.Value.Count);
            }
        }

        if (Counters == null) {
            copy.Counters = null;
        } else {
            copy.Counters = new Dictionary<string,object>();
            foreach (KeyValuePair<string, object> cv in Counters) {
                // Counter values are copied as they are; boxed ints behave as values, but any
                // other object type would be shared.
                copy.Counters.Add(cv.Key, cv.Value);
            }
        }

        copy.CaptureGameMetrics = CaptureGameMetrics;

        if (AvatarStats == null) {
            copy.AvatarStats = null;
        } else {
            // Only the dictionary is new here; each BackendAvatarData value is the same object in
            // both profiles.
            copy.AvatarStats = new Dictionary<ItemId, BackendAvatarData>(AvatarStats);
        }

        copy.Groups = new Dictionary<string,string>(Groups);
        copy.ClientValues = new Dictionary<string, int>(ClientValues);

        return copy;
    }
    #endregion

    #region IEncodable implementation
    public void Encode(NetworkEncoder encoder) {
        // The version is written first so that Decode's version check can choose between the
        // version 1 and version 2 social id layouts.
        encoder.WriteVersion(this);
        encoder.Write("id", CertainAccountId.ToString());
		// Social ids are written in the version 2 layout: one "social_ids" map keyed by each
		// brand's abbreviation with the id as a string.
		var social_ids = m_socialAccountIds.ToDictionary( kvp => AbbreviationAttribute.GetAbbreviation(kvp.Key), kvp => kvp.Value.ToString() );
		encoder.Write("social_ids", social_ids);
        encoder.Write("display_name", DisplayName);
        encoder.Write("avatar_id", AvatarId.ToString());
        encoder.Write("wins", Wins);
        encoder.Write("losses", Losses);
        encoder.WriteArray("achievements", Achievements);
        encoder.WriteArray("inventory", Inventory.Values.ToArray());
        encoder.Write("skill_points", SkillPoints);
        encoder.Write("league", League);
        encoder.Write("division_id", Division);
        encoder.Write("created_at", CreatedAt);
        encoder.Write("counters", Counters);
        encoder.Write("groups", Groups);
        encoder.WriteArray("avatar_data", AvatarStats.Values.ToArray());
		// Client values are sent as strings; Decode parses them back with Int32.TryParse.
		var client_values = ClientValues.ToDictionary( kvp => kvp.Key, kvp => kvp.Value.ToString() );
		encoder.Write("client_values", client_values);
    }
    #endregion

    #region IDecodable implementation
    /// <summary>
    /// Fields are read in a fixed order, and each ReadSection below is paired with CloseSection
    /// before any other top-level key is read.
    /// </summary>
    public void Decode(NetworkDecoder decoder) {
        int version = decoder.ReadVersion();
		// Version 1 (or -1) profiles store each social id under its own flat key such as "fbid",
		// and each key is mapped back to a brand through its abbreviation.
		if( version == 1 || version == -1 )
		{
			m_socialAccountIds = new Dictionary<SocialNetwork.Brand, AccountId>();
			foreach( var name in VERSION_ONE_SOCIAL_NAMES )
			{
				var id = decoder.ReadString(name);
				// An empty id is skipped, so a version 1 profile only gets entries for the
				// networks it actually sends.
				if( !string.IsNullOrEmpty(id) )
				{
					var brand = AbbreviationAttribute.GetEnum<SocialNetwork.Brand>(name);
					m_socialAccountIds[brand] = new AccountId(id);
				}
			}
		}
		else if( version == 2 )
		{
			m_socialAccountIds = new Dictionary<SocialNetwork.Brand, AccountId>();
			// Version 2 keeps the ids in a "social_ids" section whose keys are brand
			// abbreviations, which lets any brand be added without a new key name.
			if( decoder.ReadSection("social_ids") )
			{
				foreach( var name in decoder.GetSectionKeys() )
				{
					var brand = AbbreviationAttribute.GetEnum<SocialNetwork.Brand>(name);
					var id = decoder.ReadString(name);
					m_socialAccountIds[brand] = new AccountId(id);
				}
				decoder.CloseSection();
			}
		}

        CertainAccountId = new AccountId(decoder.ReadString("id"));

        DisplayName = decoder.ReadString("display_name");

        AvatarId = new ItemId(decoder.ReadString("avatar_id"));

        Wins = decoder.ReadInt("wins");
        // Negative win counts are raised to 0; for example -1 becomes 0 and 12 stays 12.
        Wins = Mathf.Clamp(Wins, 0, Int32.MaxValue);
        Losses = decoder.ReadInt("losses");
        Losses = Mathf.Clamp(Losses, 0, Int32.MaxValue);

        Achievements = decoder.ReadArray<BackendAchievement>("achievements");
        if (Achievements == null) { Achievements = new BackendAchievement[0]; }

        var inventory = decoder.ReadArray<BackendItem>("inventory");
		Inventory = new Dictionary<ItemId, BackendItem>();
        if (inventory != null) {
            foreach (var item in inventory) {
                Inventory[item.ItemId] = item;
            }
        }

        SkillPoints = decoder.ReadInt("skill_points");
        League = decoder.ReadInt("league");
        // The league is forced into the valid index range; with 5 leagues, 7 becomes 4 and -1
        // becomes 0.
        League = Mathf.Clamp(League, 0, LeagueInfo.GetNumLeagues() - 1);
        Division = decoder.ReadString("division_id");
        // On a parse failure TryParse sets CreatedAt to the default value, which Clone's year
        // check then recognises.
        DateTimeOffset.TryParse(decoder.ReadString("created_at"), out CreatedAt);
        
        // Counters is replaced only when the section exists; otherwise the earlier dictionary is
        // kept.
        if (decoder.ReadSection("counters")) {
            Counters = new Dictionary<string,object>();
            foreach (String name in Enum.GetNames(typeof(PlayerCounters))) {
                int counter = decoder.ReadInt(name);
                // A stored -1 is recorded as 0.
                if (counter == -1) { counter = 0; }
                Counters.Add(name, counter);
            }
            decoder.CloseSection();
        }
        
        AvatarStats = new Dictionary<ItemId, BackendAvatarData>();
        var avatarStats = decoder.ReadArray<BackendAvatarData>("avatar_data");
        if (avatarStats != null) {
            foreach (BackendAvatarData avatar in avatarStats) {
                // A later entry with the same avatar id replaces an earlier one.
                AvatarStats[avatar.Id] = avatar;
            }
        }

        var activityStr = decoder.ReadString("last_activity");
        if (!String.IsNullOrEmpty(activityStr)) {
            DateTimeOffset.TryParse(activityStr, out LastActivity);
        }


        // Keys are added to the existing Groups dictionary, so decoding into the same object twice
        // merges the groups.
        if (decoder.ReadSection("groups")) {
            List<string> keys = decoder.GetSectionKeys();
            foreach (string key in keys) {
                Groups[key] = decoder.ReadString(key);
            }
            decoder.CloseSection();
        }

        // Applied after every read, so an empty name from any version falls back to the default.
        if (String.IsNullOrEmpty(DisplayName)) {
            DisplayName = DEFAULT_SERVER_DISPLAY_NAME;
        }

        ClientValues = new Dictionary<string, int>();
        if (decoder.ReadSection("client_values")) {
            List<string> keys = decoder.GetSectionKeys();
            foreach (string key in keys) {
                string valueStr = decoder.ReadString(key);
                int value;
                // Values that do not parse as integers are dropped rather than stored as 0.
                if (Int32.TryParse(valueStr, out value)) {
                    ClientValues[key] = value;
                }
            }
            decoder.CloseSection();
        }
    }
    #endregion

    #region IValidatable implementation
    public bool Valid() {
        // The casts make the null checks compare against AlphanumericIdentifier; counts may be as
        // low as -1, so only values below -1 make the profile invalid.
        return null != (AlphanumericIdentifier)CertainAccountId &&
            !String.IsNullOrEmpty(DisplayName) &&
            null != (AlphanumericIdentifier)AvatarId &&
            !String.IsNullOrEmpty(AvatarId.ToString()) &&
            -1 <= Wins &&
            -1 <= Losses &&
            -1 <= Gold &&
            Achievements.IsValidList() &&
            (null == Inventory || Inventory.Values.IsValidList()) &&
            -1 <= SkillPoints
            ;
    }
    #endregion

	/// <summary>
	/// Returns an empty string, not null, when the profile has no id for that network.
	/// </summary>
	public string GetAccountId(SocialNetwork.Brand networkBrand)
	{
		string socialId = string.Empty;
		AccountId accountId = null;
		if( m_socialAccountIds.TryGetValue(networkBrand, out accountId ) )
		{
			socialId = accountId.ToString();
		}

		return socialId;
	}

	public void SetAccountId( SocialNetwork.Brand networkBrand, AccountId value )
	{
		m_socialAccountIds[networkBrand] = value;
	}

    public int MaxActionPoints {
        get {
            // Depends on the current avatar's level, so changing AvatarId or that avatar's XP
            // changes the result.
            return AvatarData.GetMaxActionPoints(AvatarLevel);
        }
    }

    public int GetAvatarXP(ItemId id)
    {
        int currentXP = 0;
        BackendAvatarData data = FindAvatarData(id);
        // Stored stats always win; the fallbacks below apply only when the avatar has no entry.
        if (data != null) {
            currentXP = data.XP;
        } else {
            // Two avatars without stats start from the XP of a fixed level, 5 and 2; any other
            // avatar without stats has 0 XP.
            switch (id.ToString()) {
            case "avatar.captain_biggs":
                currentXP = AvatarData.GetXpForLevel(5);
                break;
            case "avatar.bloody_mary":
                currentXP = AvatarData.GetXpForLevel(2);
                break;
            }
        }
        return currentXP;
    }

    public BackendAvatarData FindAvatarData(ItemId id) {
        BackendAvatarData data;
        // Returns null for a null AvatarStats, a null id or an unknown id, so callers need only
        // one null check.
        if (AvatarStats != null && null != (AlphanumericIdentifier)id && AvatarStats.TryGetValue(id, out data)) {
            return data;
        }

        return null;
    }

    /// <summary>
    /// Determines the level of the given avatar.
    /// </summary>
    /// <returns>The avatar level.</returns>
    /// <param name="itemId">Item identifier.</param>
    public int GetAvatarLevel(ItemId itemId) {
        BackendAvatarData data = FindAvatarData(itemId);
		if (data != null) {
			return data.Level;
		}
		// An avatar without stored stats reports the minimum level.
		return AvatarData.MinLevel;
    }

    public DeckConfig GetAvatarDeckConfig(ItemId itemId) {
        BackendAvatarData data = FindAvatarData(itemId);
        if (data != null) {
            return data.Config;
        }

        // Null means there are no stats for the avatar, so no deck configuration is known.
        return null;
    }
}

/// <summary>
/// Per-avatar progress in a profile, keyed in AvatarStats by Id; Level is always derived from XP
/// and never stored.
/// </summary>
public class BackendAvatarData : IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned {
    public ItemId Id;
    public int XP;
    public int Wins;
    public int Losses;
    public DeckConfig Config;

    public BackendAvatarData() { }

    #region IValidatable implementation
    bool IValidatable.Valid() {
        // Unlike the profile check, any negative value makes the avatar data invalid.
        return 0 <= XP &&
            0 <= Wins &&
            0 <= Losses;;
    }
    #endregion

    public int Level {
        get {
            return AvatarData.GetLevelForXp(XP);
        }
    }

    public string GetLevelString() {
        return AvatarData.GetLevelString(Level);
    }

#region IDecodable implementation
    public void Decode(NetworkDecoder decoder) {

        int version = decoder.ReadVersion();
        // Only version 0 is read; any other version leaves every field at its current value.
        if (version == 0) {
            Id = new ItemId(decoder.ReadString("avatar_id"));
            XP = decoder.ReadInt("xp");
            Wins = decoder.ReadInt("wins");
            Losses = decoder.ReadInt("losses");
            Config = decoder.Read<DeckConfig>("deck_config");
            try {
                // The deck's faction item id is replaced with the one from the avatar's
                // definition, so a stored value only survives when the lookup fails.
                AvatarDefinition avatarDef = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindById(Id);
                Config.FactionItemID = avatarDef.Deck.Id.ToString();
            } catch (Exception) {
                // If the avatar definition is missing, keep deck factionItemID as is
            }
        }
    }
#endregion

#region IEncodable implementation
    public void Encode(NetworkEncoder encoder) {
        encoder.WriteVersion(this);
        encoder.Write("avatar_id", Id.ToString());
        encoder.Write("xp", XP);
        encoder.Write("wins", Wins);
        encoder.Write("losses", Losses);
        encoder.Write("deck_config", Config);
    }
#endregion

    /// <summary>
    /// Reports version 0, the only version Decode accepts.
    /// </summary>
    public bool IsVersioned(out int version) {
        version = 0;
        return true;
    }
}


/// <summary>
/// Encapsulates the reply from the the backend PURCHASE service. 
/// </summary>
public class BackendPurchaseResponse : BackendResponse, IValidatable, IDecodable, IVersioned, ICloneable<BackendPurchaseResponse> {

    /// <summary>
    /// Deltas for what this purchase added; GetCountOf searches these, not the totals.
    /// </summary>
    public BackendItemDelta[] ItemsGranted;
    public BackendItem[] ItemTotals;
    public PurchaseError PurchaseError;
    public BackendPublicProfile BackendProfile;

    public BackendPurchaseResponse() { }

    // Client side only
    public BackendPurchaseResponse(BackendError error, IDictionary<String, object> jsonMap)
        : this(error, PurchaseError.Unknown) {
        // A null map leaves the defaults from the chained constructor: null arrays,
        // PurchaseError.Unknown and no profile.
        if (jsonMap != null) {
            JsonDecoder decoder = new JsonDecoder(jsonMap);
            ItemsGranted = decoder.ReadArray<BackendItemDelta>("items_granted");
            ItemTotals = decoder.ReadArray<BackendItem>("item_totals");
            // An error string that cannot be parsed, ignoring case, is treated as no error.
            if (!MathUtil.Enum.TryParse<PurchaseError>(decoder.ReadString("purchase_error"), true, out PurchaseError)) {
                PurchaseError = PurchaseError.None;
            }
            BackendProfile = decoder.Read<BackendPublicProfile>("profile");
        }
    }

    /// <summary>
    /// Fields start cleared, and are filled from a temporary object built by the map constructor
    /// only when the base call succeeded and returned a payload.
    /// </summary>
    public BackendPurchaseResponse(string responseText, BackendError error)
        : base(responseText, error, 1) {
        ItemsGranted = null;
        ItemTotals = null;
        PurchaseError = PurchaseError.Unknown;
        BackendProfile = null;
        if (base.Success && Payload != null) {
            var d = new BackendPurchaseResponse(error, Payload);
            ItemsGranted = d.ItemsGranted;
            ItemTotals = d.ItemTotals;
            PurchaseError = d.PurchaseError;
            BackendProfile = d.BackendProfile;
        }
    }

    /// <summary>
    /// Builds a failed response with no payload, carrying both the backend error and the purchase
    /// error.
    /// </summary>
    public BackendPurchaseResponse(BackendError backendError, PurchaseError purchaseError) : base(null, backendError, 1) {
        ItemsGranted = null;
        ItemTotals = null;
        PurchaseError = purchaseError;
        BackendProfile = null;
    }

    /// <summary>
    /// Uses the base class's parameterless constructor, so only the four fields set here come from
    /// the source.
    /// </summary>
    BackendPurchaseResponse(BackendPurchaseResponse cloneFrom) {
        // A null ItemsGranted or ItemTotals stays null in the copy.
        if (cloneFrom.ItemsGranted != null) {
            ItemsGranted = new BackendItemDelta[cloneFrom.ItemsGranted.Count()];
            for (int i = 0; i < cloneFrom.ItemsGranted.Count(); i++) {
                ItemsGranted[i] = cloneFrom.ItemsGranted[i].Clone();
            }
        }
        if (cloneFrom.ItemTotals != null) {
            ItemTotals = new BackendItem[cloneFrom.ItemTotals.Count()];
            for (int i = 0; i < cloneFrom.ItemTotals.Count(); i++) {
                ItemTotals[i] = cloneFrom.ItemTotals[i].Clone();
            }
        }
        PurchaseError = cloneFrom.PurchaseError;
        // The nested profile is deep-copied through its own Clone.
        BackendProfile = cloneFrom.BackendProfile == null ? null : cloneFrom.BackendProfile.Clone();
    }

    #region IValidatable implementation
    bool IValidatable.Valid() {
        return ItemsGranted.IsValidArray() &&
            ItemTotals.IsValidArray();
    }
    #endregion

#region IDecodable implementation
    public void Decode(NetworkDecoder decoder) {
        int version = decoder.ReadVersion();
        if (version == 1 || version == -1) {
            ItemsGranted = decoder.ReadArray<BackendItemDelta>("items_granted");
            ItemTotals = decoder.ReadArray<BackendItem>("item_totals");
            if (!MathUtil.Enum.TryParse<PurchaseError>(decoder.ReadString("purchase_error"), true, out PurchaseError)) {
                PurchaseError = PurchaseError.None;
            }
            BackendProfile = decoder.Read<BackendPublicProfile>("profile");
        }
    }
#endregion

    public override bool Success {
        get {
            // A purchase counts as successful only when the backend call succeeded, no purchase
            // error was reported, and at least one item was both granted and totalled.
            return base.Success && PurchaseError == PurchaseError.None &&
                ItemsGranted != null && ItemsGranted.Any() &&
                ItemTotals != null && ItemTotals.Any();
        }
    }

    internal int GetCountOf(VirtualCurrency currency) {
        return GetCountOf(new ItemId(currency));
    }

    /// <summary>
    /// Returns the count of the first granted item whose id matches, or 0 for a null id, a null
    /// ItemsGranted or no match.
    /// </summary>
    internal int GetCountOf(ItemId itemId) {
        int count = 0;
        if (null != (AlphanumericIdentifier)itemId && ItemsGranted != null) {
            foreach (var item in ItemsGranted) {
                if ((AlphanumericIdentifier)item.ItemId == (AlphanumericIdentifier)itemId) {
                    count = item.Count;
                    break;
                }
            }
        }
        return count;
    }

    #region ICloneable implementation
    public BackendPurchaseResponse Clone() {
        BackendPurchaseResponse copy = new BackendPurchaseResponse(this);
        return copy;
    }
    #endregion
}

public class BackendRecipe : IValidatable, IDecodable, IVersioned {
    public string ResultantItemId;
    public string[] Cards;
    public bool Distribution;
    public string CustomValue;
    public BackendRecipe() { }

    #region IValidatable implementation
    bool IValidatable.Valid() {
        // A recipe is valid only with exactly three cards.
        return Cards != null && Cards.Length == 3;
    }
    #endregion

    #region IDecodable implementation
    public void Decode(NetworkDecoder decoder) {
        Cards = decoder.ReadStringArray("cards");
        // Only the presence of the "distribution_id" section is recorded; its contents are not
        // read, but the section is still closed.
        if (decoder.ReadSection("distribution_id")) {
            Distribution = true;
            decoder.CloseSection();
        }
        CustomValue = decoder.ReadString("custom_value");
    }
#endregion

    /// <summary>
    /// Reports no version, so this type is treated as unversioned.
    /// </summary>
    public bool IsVersioned(out int version) {
        version = -1;
        return false;
    }
}

/// <summary>
/// Encapsulates the reply from the the backend MATCH service. 
/// </summary>
public class BackendRedeemGameResponse : IValidatable, IDecodable, IVersioned, ICloneable<BackendRedeemGameResponse> {

    /// <summary>
    /// Results keyed by each player's account id, taken from the top-level keys of the reply.
    /// </summary>
    public Dictionary<AccountId, PlayerResults> PlayerResultValues;

    public class PlayerResults : IValidatable, IDecodable, IVersioned, ICloneable<PlayerResults> {

        public bool IsWinner;
        public int Xp;
        public int Gold;
        public int StartSkillPoints;
        public int FinishSkillPoints;
        public int StartRank;
        public int FinishRank;
        // ranking results based on the deprecated MMR.League and Rank values
        public int StartLeague;
        public int FinishLeague;
        public int StartAvatarLevel;
        public int FinishAvatarLevel;
        public BackendPurchaseResponse LevelUpReward;
        public BackendPublicProfile Profile;

        #region IValidatable implementation
        /// <summary>
        /// As in the profile check, values down to -1 are accepted.
        /// </summary>
        bool IValidatable.Valid() {
            return -1 <= Xp &&
                -1 <= Gold &&
                -1 <= StartSkillPoints &&
                -1 <= FinishSkillPoints &&
                -1 <= StartRank &&
                -1 <= FinishRank &&
                -1 <= StartLeague &&
                -1 <= FinishLeague &&
                -1 <= StartAvatarLevel &&
                -1 <= FinishAvatarLevel;
        }
        #endregion

        #region IDecodable implementation
        public void Decode(NetworkDecoder decoder) {
            IsWinner = decoder.ReadBool("is_winner");
            Xp = decoder.ReadInt("xp");
            Gold = decoder.ReadInt("gold");
            StartSkillPoints = decoder.ReadInt("start_skill_points");
            FinishSkillPoints = decoder.ReadInt("finish_skill_points");
            StartRank = decoder.ReadInt("start_rank");
            FinishRank = decoder.ReadInt("finish_rank");
            StartLeague = decoder.ReadInt("start_league");
            FinishLeague = decoder.ReadInt("finish_league");
            StartAvatarLevel = decoder.ReadInt("start_avatar_level");
            FinishAvatarLevel = decoder.ReadInt("finish_avatar_level");

            // The level-up reward arrives as response text and is parsed by the purchase
            // response's text constructor, which succeeds only if that text passes the base class
            // checks.
            string levelupReward = decoder.ReadString("level_up_reward");
            if (!String.IsNullOrEmpty(levelupReward)) {
                LevelUpReward = new BackendPurchaseResponse(levelupReward, BackendError.None);
            }
            Profile = decoder.Read<BackendPublicProfile>("profile");
        }
        #endregion

        #region ICloneable implementation
        public PlayerResults Clone() {
            PlayerResults copy = new PlayerResults();
            copy.IsWinner = IsWinner;
            copy.Xp = Xp;
            copy.Gold = Gold;
            copy.StartSkillPoints = StartSkillPoints;
            copy.FinishSkillPoints = FinishSkillPoints;
            copy.StartRank = StartRank;
            copy.FinishRank = FinishRank;
            copy.StartLeague = StartLeague;
            copy.FinishLeague = FinishLeague;
            copy.StartAvatarLevel = StartAvatarLevel;
            copy.FinishAvatarLevel = FinishAvatarLevel;
            if (LevelUpReward != null) {
                copy.LevelUpReward = LevelUpReward.Clone();
            }
            if (Profile != null) {
                copy.Profile = Profile.Clone();
            }
            return copy;
        }
        #endregion

        // IVersioned
        public bool IsVersioned(out int version) {
            version = -1;
            return false;
        }
    }

    #region IValidatable implementation
    /// <summary>
    /// Valid only with results for exactly two players, each present and valid.
    /// </summary>
    bool IValidatable.Valid() {
        return PlayerResultValues != null &&
            PlayerResultValues.Count == 2 &&
            false == PlayerResultValues.Values.Any(results => {
                return null == results || !((IValidatable)results).Valid();
            });
    }
    #endregion

    #region IDecodable implementation
    public void Decode(NetworkDecoder decoder) {
        PlayerResultValues = new Dictionary<AccountId, PlayerResults>();
        // Every top-level key is taken as an account id, and each one's section is decoded as a
        // separate PlayerResults.
        List<String> accountIds = decoder.GetSectionKeys();
        foreach (string accountId in accountIds) {
            if (decoder.ReadSection(accountId)) {
                PlayerResults playerResults = new PlayerResults();
                playerResults.Decode(decoder);
                PlayerResultValues[new AccountId(accountId)] = playerResults;
                // Each section is closed before the next account id is opened.
                decoder.CloseSection();
            }
        }
    }
    #endregion

    #region ICloneable implementation
    public BackendRedeemGameResponse Clone() {
        BackendRedeemGameResponse copy = new BackendRedeemGameResponse();
        copy.PlayerResultValues = new Dictionary<AccountId,BackendRedeemGameResponse.PlayerResults>();
        // Each player's results, including any reward and profile, are deep-copied.
        foreach (AccountId accountId in PlayerResultValues.Keys) {
            copy.PlayerResultValues[accountId] = PlayerResultValues[accountId].Clone();
        }
        return copy;
    }
    #endregion

    // IVersioned
    public bool IsVersioned(out int version) {
        version = -1;
        return false;
    }

    public bool AvatarLeveled(AccountId accountId) {
        // Indexing throws KeyNotFoundException when the account has no results in this reply.
        return PlayerResultValues[accountId].StartAvatarLevel != PlayerResultValues[accountId].FinishAvatarLevel;
    }
}

/// <summary>
/// Encapsulates the reply from the the backend REMOVE_LADDER_MATCH service. 
/// </summary>
public class BackendRemoveLadderMatchResponse : BackendResponse, IValidatable, IDecodable, IVersioned {

    public bool Removed;
    public string Reason;

    /// <summary>
    /// The parameterless form passes no text and an unknown error, so Decode is never called.
    /// </summary>
    public BackendRemoveLadderMatchResponse() : this(null, BackendError.Unknown) { }

    public BackendRemoveLadderMatchResponse(string responseText, BackendError error)
        : base(responseText, error, 2) {
        if (Success && Payload != null) {
            JsonDecoder decoder = new JsonDecoder(Payload);
            Decode(decoder);
        }
    }

    #region IValidatable implementation
    bool IValidatable.Valid() {
        // Valid when the match was removed, or when it was not and the server gave a reason.
        bool valid = Removed || !String.IsNullOrEmpty(Reason);
        return valid;
    }
    #endregion

    #region IDecodable implementation
    public void Decode(NetworkDecoder decoder) {
        Removed = decoder.ReadBool("removed");
        // The reason is read only for a match that was not removed, so Reason stays null after a
        // successful removal.
        if (!Removed) {
            Reason = decoder.ReadString("reason");
        }
    }
    #endregion
}
