/*
 * Keeps one process-wide holder that loads PlayerGameSettings and the last AccountId from
 * DiskCache under a fixed "Global" account id and writes both back with Save. Settings and
 * LastAccountId trigger the load on first access; Reload swaps in a fresh instance and loads at
 * once.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class PlayerGameSettingsManager
{
	/// <summary>
	/// Built when the type initializes without touching disk; the first Settings or LastAccountId
	/// access does the read.
	/// </summary>
	private static PlayerGameSettingsManager g_instance = new PlayerGameSettingsManager();
	
	private bool m_isPlayerSettingsLoaded;
	private Loop_Player m_loopPlayer;
	
	private PlayerGameSettings m_settings = new PlayerGameSettings();

	private AccountId m_lastAccountId = AccountId.Default;
	private readonly AccountId GLOBAL = new AccountId("Global");

	public static PlayerGameSettingsManager Instance
	{
		get { return g_instance; }
	}

	public static void Reload()
	{
		// References already held to the old manager or its settings object are not updated, since
		// both are replaced.
		g_instance = new PlayerGameSettingsManager();
		g_instance.AssurePlayerSettingsConfigIsLoaded();
	}
		
	public Loop_Player GameAudio
	{
		get { return m_loopPlayer; }
		set { m_loopPlayer = value; }
	}
	
	public PlayerGameSettings Settings
	{
		get 
		{
			this.AssurePlayerSettingsConfigIsLoaded();
			return m_settings;
		}
	}

	public AccountId LastAccountId
	{
		get
		{
			this.AssurePlayerSettingsConfigIsLoaded();
			return this.m_lastAccountId;
		}
		set
		{
			this.AssurePlayerSettingsConfigIsLoaded();
			this.m_lastAccountId = value;
		}
	}
			
	private void AssurePlayerSettingsConfigIsLoaded()
	{
		if (!m_isPlayerSettingsLoaded)
		{
			this.LoadPlayerSettings();
		}
	}		
	
	/// <summary>
	/// Loads the player settings from the device, falling back to defaults.
	/// </summary>
	public void LoadPlayerSettings()
	{
        // A missing or unreadable entry comes back as null and is replaced with defaults below.
        m_settings = DiskCache.Load<PlayerGameSettings>(this.GLOBAL, DiskCache.Category.RetainedAfterUpdate);
        
        if (m_settings == null)
		{
			m_settings = new PlayerGameSettings();
		}

		this.m_lastAccountId = DiskCache.Load<AccountId>(this.GLOBAL, DiskCache.Category.RetainedAfterUpdate);

		// could have serialized as null		
		if (this.m_lastAccountId == null)
		{
			this.m_lastAccountId = AccountId.Default;
		}
		
		m_isPlayerSettingsLoaded = true;
		// Writing back right after loading means a save from an older version is rewritten with
		// CurrentVersion keys.
		Save();
	}
	
	/// <summary>
	/// Saves our player settings to the device.
	/// </summary>
	public bool Save()
	{
        DiskCache.Store<PlayerGameSettings>(this.GLOBAL, m_settings, DiskCache.Category.RetainedAfterUpdate);
		DiskCache.Store<AccountId>(this.GLOBAL, this.m_lastAccountId, DiskCache.Category.RetainedAfterUpdate);
		// Always reports true; the outcome of DiskCache.Store is not checked.
		return true;
	}

	public static PlayerGameSettings GetPreFrictionlessPlayerGameSettings()
	{
		// Reads the Raw category with the same "Global" id used elsewhere, and returns the result
		// with no default if nothing is found.
		return DiskCache.Load<PlayerGameSettings>(GetGlobalAccountId(), DiskCache.Category.Raw);
	}
	
	public static AccountId GetGlobalAccountId()
	{
		return new AccountId("Global");
	}

	public static AccountId GetPreFrictionlessAccountId()
	{
		return new AccountId("PreFric");
	}
}
