using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.Serialization;

public class ViewedCampaignMapsManager
{
	/// <summary>
	/// All viewed-map data is stored under one shared account id, not per player.
	/// </summary>
	private readonly AccountId GLOBAL = new AccountId("Global");
	private ViewedCampaignMapInfo m_campaignMapInfo = new ViewedCampaignMapInfo();
	private bool m_isCampaignMapInfoLoaded = false;


	public ViewedCampaignMapsManager ()
	{
	}
	
	private static ViewedCampaignMapsManager g_instance = new ViewedCampaignMapsManager();
	public static ViewedCampaignMapsManager Instance
	{
		get
		{
			return g_instance;
		}
	}

	/// <summary>
	/// Replaces the shared instance and loads it straight away, so the next access reads from disk
	/// again.
	/// </summary>
	public static void Reload()
	{
		g_instance = new ViewedCampaignMapsManager();
		g_instance.AssureCampaignMapsInfoIsLoaded();
	}
	
	public ViewedCampaignMapInfo ViewedCampaignMapInfo
	{
		// Loads lazily on first access, so the disk is read only once for each instance.
		get { AssureCampaignMapsInfoIsLoaded(); return m_campaignMapInfo; }
	}

	private void AssureCampaignMapsInfoIsLoaded()
	{
		if(!m_isCampaignMapInfoLoaded)
		{
			LoadViewedCampaignMapsInfo();
		}
	}

	public void LoadViewedCampaignMapsInfo()
	{
		// Uses the cache category that is kept after an update. A missing entry gives a fresh
		// empty info object.
		m_campaignMapInfo = DiskCache.Load<ViewedCampaignMapInfo>(GLOBAL, DiskCache.Category.RetainedAfterUpdate);
		
		if (m_campaignMapInfo == null)
		{
			m_campaignMapInfo = new ViewedCampaignMapInfo();
		}
		
		m_isCampaignMapInfoLoaded = true;
		// Saving right after loading makes sure an entry exists on disk even on the first run.
		Save();
	}

	/// <summary>
	/// Saves the campaign map info to local storage.
	/// </summary>
	/// <returns>Whether or not the info was successfully written to disk.</returns>
	public bool Save()
	{
		//Save campaignMapInfo
		DiskCache.Store<ViewedCampaignMapInfo>(GLOBAL, m_campaignMapInfo, DiskCache.Category.RetainedAfterUpdate);

		// Always returns true, whatever the store call does.
		return true;
	}
}

/// <summary>
/// Keeps track of viewed campaign maps
/// </summary>
[Serializable]
public class ViewedCampaignMapInfo : ISerializable
{
	List<string> m_viewedCampaignMaps;

	/// <summary>
	/// Default Consructor
	/// </summary>
	public ViewedCampaignMapInfo()
	{
		m_viewedCampaignMaps = new List<string>();
	}

	/// <summary>
	/// Constructor used by the deserializer
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="context">Context.</param>
	public ViewedCampaignMapInfo(SerializationInfo info, StreamingContext context)
	{
		m_viewedCampaignMaps = new List<string>();
		
		// NumEntries must be read first, because the entries are stored under the keys "0", "1"
		// and so on up to NumEntries - 1.
		int length = (int)info.GetValue("NumEntries", typeof(int));
		for (int i=0; i < length; ++i)
		{
			m_viewedCampaignMaps.Add((string)info.GetValue(""+i, typeof(string)));
		}

	}

	/// <summary>
	/// Called by the serializer
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="context">Context.</param>
	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// The layout here must match the deserializing constructor: a count, then one string for
		// each index.
		info.AddValue("NumEntries", m_viewedCampaignMaps.Count);
		
		for (int i=0; i < m_viewedCampaignMaps.Count; ++i)
		{
			info.AddValue(""+i, m_viewedCampaignMaps[i]);
		}

	}

	/// <summary>
	/// Marks the map as viewed
	/// </summary>
	/// <param name="avatarDisplayName">the map's display name</param>
	public void AddNewlyViewedMap(string avatarDisplayName)
	{
		// Duplicates are not checked, so viewing a map twice adds it twice.
		m_viewedCampaignMaps.Add(avatarDisplayName);
	}

	/// <summary>
	/// Whether or not this avatar map display name has been viewed before
	/// </summary>
	/// <returns><c>true</c>, if avatar map has been viewed, <c>false</c> otherwise.</returns>
	/// <param name="avatarDisplayName">AvatarDisplayName.</param>
	public bool HasAvatarMapBeenViewed(string avatarDisplayName)
	{
		if(m_viewedCampaignMaps.Contains(avatarDisplayName))
			return true;
			
		return false;
	}
}
