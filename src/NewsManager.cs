/*
 * Keeps one lazily loaded NewsInfo, cached on disk under a fixed Global account in
 * RetainedAfterUpdate. Reload swaps in a fresh instance and loads it at once. A missing or
 * unreadable file yields an empty NewsInfo, which is written back right away.
 */
using UnityEngine;

public class NewsManager
{
	private readonly AccountId GLOBAL = new AccountId("Global");

	private NewsInfo	m_newsInfo	= new NewsInfo();

	private bool		m_isNewsInfoLoaded = false;

	private static NewsManager g_instance = new NewsManager();
	public static NewsManager Instance
	{
		get
		{
			return g_instance;
		}
	}

	public static void Reload()
	{
		// Replacing the instance discards any unsaved changes held by the old one.
		g_instance = new NewsManager();
		g_instance.AssureNewsManagerIsLoaded();
	}

	public NewsInfo News
	{
		get
		{
			AssureNewsManagerIsLoaded();
			return m_newsInfo;
		}
	}
	
	private void AssureNewsManagerIsLoaded()
	{
		if (m_isNewsInfoLoaded == false)
		{
			LoadNewsInfo();
		}
	}
	
	
	
	public void LoadNewsInfo()
	{
		m_newsInfo = DiskCache.Load<NewsInfo>(GLOBAL, DiskCache.Category.RetainedAfterUpdate);
		
		if (m_newsInfo == null)
		{
			m_newsInfo = new NewsInfo();
		}
		
		m_isNewsInfoLoaded = true;
		Save (); // Weird idea: Let's make sure we gave ourself a good chance to write it :D
	}

	
	
	public bool Save()
	{
		DiskCache.Store<NewsInfo>(GLOBAL, m_newsInfo, DiskCache.Category.RetainedAfterUpdate);
		return true;
	}
	
	
	public const string kHomeStorePageName = "home";
}
