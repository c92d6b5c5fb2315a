/*
 * Holds one player's saved preferences (volumes, bit flags, seen tips and reminders, language,
 * quality level and platform sign-in state) and writes them through ISerializable with a version
 * number. Loading goes through the SerializationInfo constructor, which reads only the keys whose
 * version gate the stored Version reaches, so older saves keep defaults for newer fields. Saving
 * always stamps CurrentVersion and writes every key, so a load followed by a save upgrades the
 * data. GameVolume and QualitySetting push their values into live audio and graphics state as they
 * are set, including while deserializing.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class PlayerGameSettings : ISerializable
{
	/// <summary>
	/// Indicates the current version of the PlayerGameSettings object itself.
	/// </summary>
	private static int CurrentVersion = 14;

	/// <summary>
	/// Indicates the version of the PlayerGameSettings object that we currently have stored on the device.
	/// </summary>
	public int Version;

	/// <summary>
	/// Sets the volume of background music in our game.
	/// </summary>
	public float MusicVolume { get; set; }

	/// <summary>
	/// Each member is one bit so several combine in Flags; the value is saved as an int, so
	/// existing bit positions must keep their meaning.
	/// </summary>
	[Flags]
	public enum SettingFlags : int
	{
		None = 0,
		AutoMinimizeCards = 1 << 0,
		AlwaysShowReplays = 1 << 1,
		HighlightShipTilesOn = 1 << 2,
		ConfirmGoldPurchase = 1 << 3,
		EnteredTutorial = 1 << 4,
		AskedToVisitStore = 1 << 5,
		ShownDeckConfigTutorialOverlay = 1 << 6,
		FinishedTutorial = 1 << 7,
		ShownDoubleTapReminder_Store = 1 << 8,
		ShownDoubleTapReminder_CaptainSelect = 1 << 9,
		AskForReview = 1 << 10,
		ShowInterstitials = 1 << 11,
		AllDoubleTapRemindersSeen = 1 << 12,
	}

	/// <summary>
	/// Field initializers run in both constructors, so a save older than version 6 still gets these
	/// two flags.
	/// </summary>
	public SettingFlags Flags = SettingFlags.AlwaysShowReplays | SettingFlags.HighlightShipTilesOn;

	public HashSet<int> TipsSeen = new HashSet<int>(); // our collection of the animation tips we've seen

	public HashSet<string> DoubleTapRemindersSeen = new HashSet<string>(); // our collection of double-tap reminders we've seen
	
	private float m_GameVolume = 1.0f;
	public float GameVolume
	{
		get { return m_GameVolume; }
		set
		{
			// Clamped to 0..1 before being passed on; for example 1.4 is stored and sent to the
			// audio player and NGUI as 1.0. This reaches PlayerGameSettingsManager.Instance even
			// when called from deserialization.
			m_GameVolume = Mathf.Clamp01(value);
			if (PlayerGameSettingsManager.Instance.GameAudio != null)
				PlayerGameSettingsManager.Instance.GameAudio.SetVolume(m_GameVolume);
			NGUITools.soundVolume = m_GameVolume;
		}
	}

	public string Language = string.Empty;
	public readonly string BuildId = "<untracked>";

	public bool IsGooglePlayActive;
	public bool IsFirstGooglePlayLogin = true;
	/// <summary>
	/// True until a first sign-in has been recorded as done, after which it follows
	/// IsGooglePlayActive alone.
	/// </summary>
	public bool IsGooglePlayAutoLoginActive { get { return this.IsFirstGooglePlayLogin || this.IsGooglePlayActive; } }

	public bool IsGameCenterActive;
	public bool IsFirstGameCenterLogin = true;
	public bool IsGameCenterAutoLoginActive { get { return this.IsFirstGameCenterLogin || this.IsGameCenterActive; } }

	public PlayerGameSettings()
	{
		this.MusicVolume = 1.0f; // by default, we want music to start loud (we don't want the possibility of our player not hearing our game)
		// Pads get no AutoMinimizeCards; other devices get it added to the two default flags.
		this.Flags = this.Flags | (PlatformSettingsManager.GetCurrentPlatformSettings().bIsPad ? 0 : SettingFlags.AutoMinimizeCards);
	}

	/// <summary>
	/// The parameterless constructor does not run here, so for saves below version 6 MusicVolume
	/// keeps its type default of 0.
	/// </summary>
	public PlayerGameSettings(SerializationInfo info, StreamingContext context)
	{
		this.Version = (int)info.GetValue("Version", typeof(int));

		if (this.Version >= 6)
		{
			this.MusicVolume = info.GetSingle("MusicVolume");
			// Set through the property, so the loaded volume is clamped and applied to audio at
			// load time.
			this.GameVolume = info.GetSingle("GameVolume");
			this.Flags = (SettingFlags)((int)info.GetValue("Flags", typeof(int)));
			this.Language = info.GetString("Language");
		}

		if (this.Version >= 7)
		{
			this.QualitySetting = (int)info.GetValue("QualitySetting", typeof(int));
		}
		else
		{
			// Saves before version 7 have no quality key, so the current level is assigned back to
			// itself, leaving graphics unchanged.
			this.QualitySetting = (int)PlatformSettingsManager.GetCurrentQualityLevel();
		}
		
		if (this.Version >= 10)
		{
			TipsSeen.Clear();
			int numTips = info.GetInt32("TipsSeenCount");
			
			// Tips are stored as a count followed by TipSeen0 to TipSeenN-1; a count of 2 reads
			// TipSeen0 and TipSeen1.
			for (int i = 0; i < numTips; i++)
			{
				int tipSeen = info.GetInt32(string.Format("TipSeen{0}", i));
				TipsSeen.Add(tipSeen);
			}
		}
		
		if (this.Version >= 11)
		{
			// clear any existing double tap reminders
			DoubleTapRemindersSeen.Clear();

			int numDoubleTapReminders = info.GetInt32("DoubleTapReminderSeenCount");

			for (int i = 0; i < numDoubleTapReminders; i++)
			{
				string key = string.Format("DoubleTapReminder{0}", i);
				DoubleTapRemindersSeen.Add(info.GetString(key));
			}
		}

		if (this.Version >= 12)
		{
			// BuildId is readonly, so only this constructor or its initializer can set it; saves
			// below version 12 keep the initializer value.
			this.BuildId = info.GetString("BuildIdentifier");
		}

		if (this.Version >= 14)
		{
			this.IsGooglePlayActive = info.GetBoolean("IsGooglePlayActive");
			this.IsFirstGooglePlayLogin = info.GetBoolean("IsFirstGooglePlayLogin");
			this.IsGameCenterActive = info.GetBoolean("IsGameCenterActive");
			this.IsFirstGameCenterLogin = info.GetBoolean("IsFirstGameCenterLogin");
		}
	}

	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("Version", PlayerGameSettings.CurrentVersion);

		info.AddValue("MusicVolume", this.MusicVolume);
		info.AddValue("GameVolume", this.GameVolume);
		info.AddValue("Flags", (int)this.Flags);
		info.AddValue("Language", this.Language);
		info.AddValue("QualitySetting", this.QualitySetting);

		info.AddValue("TipsSeenCount", this.TipsSeen.Count);
		// A HashSet has no index, so it is copied to a list to number the keys; the reader only
		// relies on the count and the key pattern.
		List<int> tipsSeen = this.TipsSeen.ToList<int>();
		for (int i = 0; i < tipsSeen.Count; i++)
		{
			info.AddValue(string.Format("TipSeen{0}", i), tipsSeen[i]);
		}

		info.AddValue("DoubleTapReminderSeenCount", DoubleTapRemindersSeen.Count);
		int ii = 0;
		foreach (string reminder in DoubleTapRemindersSeen)
		{
			info.AddValue(string.Format("DoubleTapReminder{0}", ii++), reminder);
		}
		
		// The identifier is written as a fixed literal rather than taken from BuildId.
		info.AddValue("BuildIdentifier", "and.live:65466");
		info.AddValue("IsGooglePlayActive", this.IsGooglePlayActive);
		info.AddValue("IsFirstGooglePlayLogin", this.IsFirstGooglePlayLogin);
		info.AddValue("IsGameCenterActive", this.IsGameCenterActive);
		info.AddValue("IsFirstGameCenterLogin", this.IsFirstGameCenterLogin);
	}

	public int QualitySetting
	{
		// No field backs this: reads and writes go straight to PlatformSettingsManager, so the
		// value saved is the quality active at save time.
		get { return (int)PlatformSettingsManager.GetCurrentQualityLevel(); }
		set { PlatformSettingsManager.SetQualityLevel((PlatformSettingsManager.GraphicsQuality)value); }
	}

	public bool IsFlagSet(SettingFlags testFlag)
	{
		// True only when every bit of testFlag is set: with Flags 6
		// (AlwaysShowReplays|HighlightShipTilesOn), testing 3
		// (AutoMinimizeCards|AlwaysShowReplays) gives 2, not 3, so false. Testing None is always
		// true.
		return (this.Flags & testFlag) == testFlag;
	}
	
	public void SetFlag(SettingFlags flag, bool state)
	{
		if (state)
		{
			this.Flags |= flag;
		}
		else
		{
			// Clears only the given bits; Flags 6 with flag 2 cleared leaves 4.
			this.Flags = this.Flags & ~flag;
		}
	}

	public void MarkAllTutorialContentSeen()
	{
		// AutoMinimizeCards, AlwaysShowReplays, HighlightShipTilesOn, ConfirmGoldPurchase and
		// AskForReview are left as they were.
		SetFlag(SettingFlags.EnteredTutorial, true);
		SetFlag(SettingFlags.AskedToVisitStore, true);
		SetFlag(SettingFlags.ShownDeckConfigTutorialOverlay, true);
		SetFlag(SettingFlags.FinishedTutorial, true);
		SetFlag(SettingFlags.ShownDoubleTapReminder_Store, true);
		SetFlag(SettingFlags.ShownDoubleTapReminder_CaptainSelect, true);
		SetFlag(SettingFlags.ShowInterstitials, true);
		SetFlag(SettingFlags.AllDoubleTapRemindersSeen, true);
	}
}
