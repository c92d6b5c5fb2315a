using System;
using System.Collections.Generic;

/// <summary>
/// The local player's achievements. Progress found in play waits in UnreportedProgress until the
/// server is told; achievements the server reports as earned wait until ShowAchievements toasts
/// them. Names are AchievementEnum names, as the server uses them.
/// </summary>
public class CA_AchievementManager
{
	/// <summary>
	/// An achievement that has display text in the loaded strings.
	/// </summary>
	public class AchievementDefinition
	{
		public string Name;

		public AchievementDefinition(string name)
		{
			Name = name;
		}
	}

	private static readonly Dictionary<AchievementEnum, Func<TurnDefinition, bool>> s_turnAchievements = new Dictionary<AchievementEnum, Func<TurnDefinition, bool>>
	{
		{ AchievementEnum.BROADSIDE, GameplayAchievements.Broadside },
		{ AchievementEnum.SUPPLY_DROP, GameplayAchievements.SupplyDrop },
		{ AchievementEnum.SLOOP_RACE, GameplayAchievements.SloopRace },
		{ AchievementEnum.ITS_A_TRAP, GameplayAchievements.ItsATrap },
		{ AchievementEnum.ALL_YOUR_BASE, GameplayAchievements.AllYourBase },
		{ AchievementEnum.FINISH_HIM, GameplayAchievements.FinishHim },
		{ AchievementEnum.SINKING_OF_THE_TITANIC, GameplayAchievements.SinkingOfTheTitanic },
		{ AchievementEnum.WITH_GREAT_POWER, GameplayAchievements.WithGreatPower },
		{ AchievementEnum.GET_OFF_ME_BOOTY, GameplayAchievements.GetOffMeBooty },
		{ AchievementEnum.SHIPWRECKED, GameplayAchievements.Shipwrecked },
		{ AchievementEnum.RAGING_TYPHOON, GameplayAchievements.RagingTyphoon },
		{ AchievementEnum.THAR_SHE_BLOWS, GameplayAchievements.TharSheBlows },
		{ AchievementEnum.MULTITASKING, GameplayAchievements.MultiTasking },
		{ AchievementEnum.DAS_BOOTY, GameplayAchievements.DasBooty },
	};

	private static readonly Dictionary<AchievementEnum, Func<GameDefinition, bool>> s_gameAchievements = new Dictionary<AchievementEnum, Func<GameDefinition, bool>>
	{
		{ AchievementEnum.SILENT_RUNNING, GameplayAchievements.SilentRunning },
		{ AchievementEnum.DRINKS_ON_THE_HOUSE, GameplayAchievements.DrinksOnTheHouse },
	};

	private Dictionary<string, object> m_unreportedProgress = new Dictionary<string, object>();
	private List<BackendAchievementRewards.EarnedAchievement> m_earned = new List<BackendAchievementRewards.EarnedAchievement>();

	/// <summary>
	/// Name to progress (0 to 100) found since the last report.
	/// </summary>
	public Dictionary<string, object> UnreportedProgress
	{
		get { return m_unreportedProgress; }
	}

	/// <summary>
	/// Forgets the unreported progress and the earned achievements not yet shown.
	/// </summary>
	public void Clear()
	{
		m_unreportedProgress.Clear();
		m_earned.Clear();
	}

	/// <summary>
	/// The profile's record of the achievement, or null if it has none.
	/// </summary>
	public BackendAchievement Get(string name)
	{
		if (GameSession.Profile != null && GameSession.Profile.Backend.Achievements != null)
		{
			foreach (BackendAchievement achievement in GameSession.Profile.Backend.Achievements)
			{
				if (achievement.Name == name)
				{
					return achievement;
				}
			}
		}
		return null;
	}

	public AchievementDefinition GetDefinition(string name)
	{
		string key = "ACHIEVEMENT_" + name;
		return (LocalizationManager.Instance.GetString(key) != key) ? new AchievementDefinition(name) : null;
	}

	public string GetName(string name)
	{
		return LocalizationManager.Instance.GetString("ACHIEVEMENT_" + name);
	}

	public string GetDescription(string name)
	{
		return LocalizationManager.Instance.GetString("ACHIEVEMENT_" + name + "_DESCRIPTION");
	}

	/// <summary>
	/// The higher of the profile's progress and any not yet reported, 0 to 100.
	/// </summary>
	public int GetProgress(string name)
	{
		BackendAchievement achievement = Get(name);
		int progress = (achievement != null) ? achievement.Progress : 0;
		object unreported;
		if (m_unreportedProgress.TryGetValue(name, out unreported))
		{
			progress = Math.Max(progress, Convert.ToInt32(unreported));
		}
		return progress;
	}

	/// <summary>
	/// Checks the turn just played for the achievements a single turn can earn.
	/// </summary>
	public void OnSubmitTurn(BackendGameHeader header, GameDefinition game, TurnDefinition turn)
	{
		foreach (KeyValuePair<AchievementEnum, Func<TurnDefinition, bool>> check in s_turnAchievements)
		{
			Complete(check.Key, () => check.Value(turn));
		}
	}

	/// <summary>
	/// Checks the finished game for the achievements counted across all its turns.
	/// </summary>
	public void OnGameEnd(BackendGameHeader header, GameDefinition game)
	{
		foreach (KeyValuePair<AchievementEnum, Func<GameDefinition, bool>> check in s_gameAchievements)
		{
			Complete(check.Key, () => check.Value(game));
		}
	}

	public void SetEarned(BackendAchievementRewards.EarnedAchievement earned)
	{
		m_earned.Add(earned);
	}

	/// <summary>
	/// Queues a toast for each earned achievement, with the gold it rewarded.
	/// </summary>
	public void ShowAchievements()
	{
		if (Singleton<AchievementNotificationManager>.Initialized())
		{
			foreach (BackendAchievementRewards.EarnedAchievement earned in m_earned)
			{
				int gold = 0;
				if (earned.Rewards != null)
				{
					foreach (BackendAchievementRewards.Reward reward in earned.Rewards)
					{
						if (reward.Name == VirtualCurrency.gold.ToString())
						{
							gold += reward.Quantity;
						}
					}
				}
				Singleton<AchievementNotificationManager>.Instance.QueueNotification(GetName(earned.Name), gold.ToString());
			}
			m_earned.Clear();
		}
	}

	/// <summary>
	/// Records an achievement as complete unless it already is; the check runs only if it is not.
	/// </summary>
	private void Complete(AchievementEnum achievement, Func<bool> check)
	{
		string name = achievement.ToString();
		if (GetProgress(name) < 100 && check())
		{
			m_unreportedProgress[name] = 100;
		}
	}
}
