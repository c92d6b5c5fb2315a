using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A standalone class to access some of the backend/configurable data for avatars
/// </summary>
class AvatarData
{
	public const string PerkActionCap = "action_cap";
	public const string PerkFreeDiscard = "free_discard";
	public const string PerkGoldMultipler = "gold_multiplier";

    /// <summary>
    /// Level entries are decoded from the "levels" array in file order; index 0 is level MinLevel,
    /// and the XP lookups assume TotalXP never decreases along the array.
    /// </summary>
    public class LevelInfo : IValidatable, IDecodable, IVersioned
    {
        public string Name = null;
        public int TotalXP = 0;

        bool IValidatable.Valid()
        {
            bool ret = false;

            if (String.IsNullOrEmpty(Name) == false
            &&  TotalXP >= 0)
            {
                ret = true;
            }

            return ret;
        }

        public void Decode(NetworkDecoder decoder)
        {
            int version = decoder.ReadVersion();

            // Only version 1 or an absent version (-1) is read; any other version leaves Name null
            // and TotalXP 0, which then fails Valid.
            if (version == 1
            ||  version == -1)
            {
                Name = decoder.ReadString("title");
                TotalXP = decoder.ReadInt("total_xp");
            }
        }

        public bool IsVersioned(out int version)
        {
            version = -1;
            return false;
        }
    }

    public class PerkInfo : IValidatable, IDecodable, IVersioned
    {
        public string Name = null;
        public int RequiredLevel = 0;
        public Dictionary<string, object> PerkValues = new Dictionary<string, object>();

        bool IValidatable.Valid()
        {
            bool ret = false;

            // Perks must unlock between levels 1 and 10 inclusive, even though MaxLevel is 20.
            if (String.IsNullOrEmpty(Name) == false
            &&  RequiredLevel >= 1 && RequiredLevel <= 10)
            {
                ret = true;
            }

            return ret;
        }

        public void Decode(NetworkDecoder decoder)
        {
            int version = decoder.ReadVersion();

            if (version == 1
            ||  version == -1)
            {
                Name = decoder.ReadString("name");
                RequiredLevel = decoder.ReadInt("required_level");
                if (decoder.ReadSection("values"))
                {
                    var keys = decoder.GetSectionKeys();
                    foreach (string s in keys)
                    {
                        object val = decoder.Read(s);
                        // Null values are dropped; a key that repeats within "values" would make
                        // Add throw.
                        if (null != val)
                        {
                            PerkValues.Add(s, val);
                        }
                    }

                    decoder.CloseSection();
                }
            }
        }

        public bool IsVersioned(out int version)
        {
            version = -1;
            return false;
        }
    }

	public static int MinLevel = 1;
    public static int MaxLevel = 20;

    static LevelInfo[] Levels = null;

    /// <summary>
    /// Perks for one avatar, keyed by unlock level, so each level grants at most one perk.
    /// </summary>
    private class PerkContainer : IValidatable, IDecodable, IVersioned
    {
        public bool IncludesAdded = false;
        public SortedDictionary<int, PerkInfo> Perks = new SortedDictionary<int, PerkInfo>();

        private string[] m_includes = null;
        private bool m_addingIncludes = false;

        bool IValidatable.Valid()
        {
            bool ret = true;

            return ret;
        }

        public void Decode(NetworkDecoder decoder)
        {
            int version = decoder.ReadVersion();
            if (version == 1
            ||  version == -1)
            {
                m_includes = decoder.ReadStringArray("includes");

                var perks = decoder.ReadArray<PerkInfo>("perks");
                foreach (var perk in perks)
                {
                    // A later perk with the same RequiredLevel replaces an earlier one.
                    Perks[perk.RequiredLevel] = perk;
                }
            }
        }

        public bool IsVersioned(out int version)
        {
            version = -1;
            return false;
        }

        /// <summary>
        /// Merges perks from the containers named in "includes", resolving their own includes first
        /// so chains are flattened.
        /// </summary>
        public void AddIncludes(Dictionary<ItemId, PerkContainer> containers)
        {
            if (IncludesAdded == false
            &&  null != m_includes
            &&  m_addingIncludes == false)
            {
                // Guards against include cycles: a container already mid-merge returns at once
                // instead of recursing forever.
                m_addingIncludes = true;

                foreach (string s in m_includes)
                {
                    PerkContainer perkContainer;
                    if (containers.TryGetValue(new ItemId(s), out perkContainer))
                    {
                        perkContainer.AddIncludes(containers);

                        foreach (int level in perkContainer.Perks.Keys)
                        {
                            // Included perks overwrite this container's own perk at the same
                            // level, and later includes overwrite earlier ones.
                            Perks[level] = perkContainer.Perks[level];
                        }
                    }
                }

                m_addingIncludes = false;
            }

            // Set even when there are no includes, so each container is merged only once across
            // the LoadTable loop.
            IncludesAdded = true;
        }
    }

    static Dictionary<ItemId, PerkContainer> Perks = new Dictionary<ItemId, PerkContainer>();

    /// <summary>
    /// Load the avatar table if we haven't already
    /// </summary>
    private static void LoadTable()
    {
        // Perks starts as an empty dictionary, never null, so in practice only a null Levels
        // triggers the load.
        if (null == Levels
        ||  null == Perks)
        {
            TextAsset asset = Resources.Load("Shared/avatar_data_json") as TextAsset;
            JsonFx.Json.JsonReader jr = new JsonFx.Json.JsonReader(asset.text);
            JsonDecoder jd = new JsonDecoder(jr.Deserialize<Dictionary<string, object>>());

            // Leveling
            Levels = jd.ReadArray<LevelInfo>("levels");

            // Perks
            Perks = new Dictionary<ItemId, PerkContainer>();
            if (jd.ReadSection("perks"))
            {
                var perks = jd.GetSectionKeys();
                foreach (string avatarId in perks)
                {
                    Perks[new ItemId(avatarId)] = jd.Read<PerkContainer>(avatarId);
                }

                jd.CloseSection();
            }

            // Done after all containers are read, so an include can name an avatar listed later in
            // the file.
            foreach (var pc in Perks.Values)
            {
                pc.AddIncludes(Perks);
            }
        }
    }

    private static LevelInfo GetLevelInfo(int level)
    {
        LoadTable();

		// Level 1 maps to index 0; out-of-range levels clamp to the first or last entry, so the
		// result is never null.
		int newLevel = Mathf.Clamp(level - 1, 0, Levels.Length - 1);
		return Levels[newLevel];
    }

    /// <summary>
	/// Gets the total number of levels
	/// </summary>
	/// <returns>The total number of levels</returns>
	public static int GetMaxLevel()
	{
	    LoadTable();
		// With 20 level entries this returns 20, the highest level GetLevelForXp can return.
		return MinLevel + Levels.Length - 1;
	}

	/// <summary>
	/// Gets the total XP required to reach a given level
	/// </summary>
	/// <param name="level">The level to get the total XP for</param>
	/// <returns>The total XP need to reach the given level</returns>
	public static int GetXpForLevel(int level)
	{
        LevelInfo info = GetLevelInfo(level);
        return (null != info) ? info.TotalXP : 0;
	}

    /// <summary>
    /// Gets the level given the total XP
    /// </summary>
    /// <param name="xp">The total XP to get the level for</param>
    /// <returns>The level reached if you had the given XP</returns>
    public static int GetLevelForXp(int xp)
    {
        LoadTable();
        // XP below the first entry's TotalXP still yields MinLevel.
        int level = 0;

        // Stops at the first threshold not reached; e.g. thresholds 0, 100, 250 with xp 120 gives
        // index 1, i.e. level 2.
        for (int i = 0; i < Levels.Length; i++)
        {
            if (xp >= Levels[i].TotalXP)
            {
                level = i;
            }
            else
            {
                break;
            }
        }

        return MinLevel + level;
    }

	/// <summary>
	/// Gets the display string for a given level
	/// </summary>
	/// <param name="level">The level to get the string for</param>
	/// <returns>The localized display string for the level</returns>
	public static string GetLevelString(int level)
	{
        // Clamped to 1..20 before the lookup, which clamps again to the table length.
        level = Mathf.Clamp(level, MinLevel, MaxLevel);
		string stringRef = "";

        LevelInfo rec = GetLevelInfo(level);
        if (null != rec)
        {
			stringRef = rec.Name;
        }
        else
        {
            Debug.LogWarning(string.Format("Level #{0} info not available? ", level));
			stringRef = string.Format("T_AVATAR_LEVEL_{0}", level);

			// Only reachable if GetLevelInfo returns null; levels at the cap use the max-level key
			// instead of a numbered one.
			if (level >= MaxLevel)
			{
				stringRef = "T_AVATAR_LEVEL_MAX";
	        }
		}
		
		return stringRef;
	}

    public static bool HasPerk(ItemId avatarId, int level, string perkName)
    {
        if (!string.IsNullOrEmpty(perkName))
        {
            LoadTable();
            PerkContainer perkContainer = null;
            if (Perks.TryGetValue(avatarId, out perkContainer))
            {
                // True if the perk unlocks at this level or any lower one; unknown avatars and
                // empty names give false.
                return perkContainer.Perks.Any(levelInfo => levelInfo.Key <= level && levelInfo.Value.Name == perkName);
            }
        }

        return false;
    }

    /// <summary>
    /// Exact match only: returns the perk unlocked at exactly this level, or null.
    /// </summary>
    AvatarData.PerkInfo LevelGivesPerk(ItemId avatarId, int level)
    {
        LoadTable();

        AvatarData.PerkInfo perk = null;

        PerkContainer perkContainer = null;
        if (Perks.TryGetValue(avatarId, out perkContainer))
        {
            perkContainer.Perks.TryGetValue(level, out perk);
        }

        return perk;
    }

    /// <summary>
    /// Got through perks that the avatar has assuming they are all active (i.e. they haven't been knocked out)
    /// </summary>
    /// <param name="avatarId"> The avatar that you want to find perks for </param>
    /// <param name="level"> The avatars level, and hence if they've unlocked the perk </param>
    IEnumerable<AvatarData.PerkInfo> GetPerks(ItemId avatarId, int level)
    {
        // Null, not empty, for an avatar with no perk entry; callers must check before
        // enumerating.
        IEnumerable<PerkInfo> avatarPerks = null;

        PerkContainer perkContainer = null;
        if (Perks.TryGetValue(avatarId, out perkContainer))
        {
            // Evaluated lazily, in ascending level order.
            avatarPerks = perkContainer.Perks.Where(levelInfo => levelInfo.Key <= level).Select(levelInfo => levelInfo.Value);
        }

        return avatarPerks;
    }

    /// <summary>
    /// Gets the perk description for the level (always null)
    /// </summary>
    /// <param name="level"> The level that we want to get the perk for</param>
    public static string GetPerk(int level)
    {
        // DEPRECATED.
        return null;
    }

    /// <summary>
    /// Gets the maximum number of actions points for an avatar
    /// </summary>
    /// <param name="level"> The current level of the avatar </param>
    /// <returns> The maximum number of action points</returns>
    public static int GetMaxActionPoints(int level)
    {
        // DEPRECATED.
		return 9;
    }
}
