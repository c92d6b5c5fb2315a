/*
 * Static table of the five leagues, built by whichever lookup runs first, with lookups by index
 * and by id and a count. List order defines each league's index, from Timber at 0 to Diamond at 4.
 * LeagueInfoItem.Index maps an item back to that position.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeagueInfoItem
{
    public string Id;
    public string Name;
    public string SpriteName;

    public LeagueInfoItem(string id, string name, string spriteName)
    {
        Id = id;
        Name = name;
        SpriteName = spriteName;
    }

    /// <summary>
    /// Searches the table by id on every access and returns -1 for an id that is not in the table.
    /// </summary>
    public int Index { get { return LeagueInfo.GetIndexFromId(Id); } }
}

public static class LeagueInfo
{
    static List<LeagueInfoItem> m_leagueInfoItems = null;

    static void Initialize()
    {
        m_leagueInfoItems = new List<LeagueInfoItem>();
        m_leagueInfoItems.Add(new LeagueInfoItem("league.timber", "Timber League", "fe_league_timber"));
        m_leagueInfoItems.Add(new LeagueInfoItem("league.copper", "Copper League", "fe_league_copper"));
        m_leagueInfoItems.Add(new LeagueInfoItem("league.iron", "Iron League", "fe_league_iron"));
        m_leagueInfoItems.Add(new LeagueInfoItem("league.gold", "Gold League", "fe_league_gold"));
        m_leagueInfoItems.Add(new LeagueInfoItem("league.diamond", "Diamond League", "fe_league_diamond"));
    }

    public static LeagueInfoItem GetLeagueInfoByIndex(int index)
    {
        if (m_leagueInfoItems == null)
        {
            Initialize();
        }
        // Has no range check: index must be from 0 to GetNumLeagues() minus 1, or the list indexer
        // throws.
        return m_leagueInfoItems[index];
    }

    public static int GetIndexFromId(string id)
    {
        if (m_leagueInfoItems == null)
        {
            Initialize();
        }

        for (int i = 0; i < m_leagueInfoItems.Count; ++i)
        {
            if (m_leagueInfoItems[i].Id == id)
            {
                return i;
            }
        }

        // An unknown id logs a warning and returns -1, which callers must not pass to
        // GetLeagueInfoByIndex.
        Debug.LogWarning("Unknown league " + id + " asking for its index!");
        return -1;
    }
    public static LeagueInfoItem GetLeagueInfoById(string id)
    {
        if (m_leagueInfoItems == null)
        {
            Initialize();
        }

        foreach(LeagueInfoItem item in m_leagueInfoItems)
        {
            if (item.Id == id)
            {
                return item;
            }
        }

        // An unknown id falls back to a new Timber item, so this method never returns null.
        Debug.LogWarning("Unknown league " + id + " seen from the server!");
        return new LeagueInfoItem("league.timber", "Timber League", "fe_league_timber");
    }

    public static int GetNumLeagues()
    {
        if (m_leagueInfoItems == null)
        {
            Initialize();
        }

        return m_leagueInfoItems.Count;
    }
}
