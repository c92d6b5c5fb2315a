/*
 * Shows one player's avatar, name, banner, score and objective, and plays avatar animations.
 * Initialize fills it from a backend player and keeps that player for double-tap handling.
 * InitializeInStoreTutorialHook instead shows only a highlighted avatar, without a name or score.
 * The nested settings class toggles which parts of an existing PlayerInfo, fetched by index from
 * UIManager, are visible. The avatar's item ID, set during initialization, is later used to pick
 * speech audio.
 */
using System;
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
	[Serializable]
	public class PlayerInfoSettings
	{
		public bool Avatar = true;

		public bool Name = true;

		public bool Undo = true;

		public bool Score = true;

		public bool Banner = true;

		public string AvatarItemId = string.Empty;

		/// <summary>
		/// Applies the flags to the PlayerInfo at index; the avatar is re-initialized only when
		/// AvatarItemId is non-empty, otherwise it keeps its current one.
		/// </summary>
		public void SetupUI(int index)
		{
			PlayerInfo playerInfo = Singleton<UIManager>.Instance.GetPlayerInfo(index);
			if (!string.IsNullOrEmpty(AvatarItemId))
			{
				playerInfo.m_avatarUI.Initialize(new ItemId(AvatarItemId));
			}
			playerInfo.m_avatarUI.gameObject.SetActive(Avatar);
			playerInfo.m_playerNameLabel.gameObject.SetActive(Name);
			playerInfo.UndoButton.gameObject.SetActive(Undo);
			playerInfo.m_scoreObject.SetActive(Score);
			playerInfo.m_bannerSprite.gameObject.SetActive(Banner);
		}
	}

	public InGameUIWidget UndoButton;

	[SerializeField]
	private AvatarUI m_avatarUI;

	[SerializeField]
	private UISprite m_bannerSprite;

	[SerializeField]
	private UILabel m_playerNameLabel;

	[SerializeField]
	private GameObject m_scoreObject;

	[SerializeField]
	private UILabel m_currentScoreLabel;

	[SerializeField]
	private UILabel m_scoreToWinLabel;

	[SerializeField]
	private TalkBubble m_talkBubble;

	[SerializeField]
	private Animation m_animation;

	[SerializeField]
	private AnimationClip m_damagedClip;

	[SerializeField]
	private AnimationClip m_talkingClip;

	[SerializeField]
	private AnimationClip m_celebrateClip;

	[SerializeField]
	private UILabel m_objectiveLabel;

	/// <summary>
	/// Set only by Initialize, so AvatarDoubleClick passes null if only the tutorial initializer
	/// has run.
	/// </summary>
	private BackendPlayer m_player;

	public TalkBubble Bubble
	{
		get
		{
			return m_talkBubble;
		}
	}

	public void Initialize(BackendPlayer player, int currentScore, int scoreToWin, Color bannerColor)
	{
		m_player = player;
		m_avatarUI.Initialize(player.AvatarId);
		m_bannerSprite.color = bannerColor;
		m_playerNameLabel.gameObject.SetActive(true);
		Util.TruncateWithEllipses(m_playerNameLabel, player.DisplayName);
		m_scoreObject.SetActive(true);
		m_currentScoreLabel.text = currentScore.ToString();
		m_scoreToWinLabel.text = scoreToWin.ToString();
		// The talk bubble and objective label may be unassigned, hence the null checks; when
		// present, both start hidden.
		if (m_talkBubble != null)
		{
			m_talkBubble.gameObject.SetActive(false);
		}
		if (m_objectiveLabel != null)
		{
			m_objectiveLabel.gameObject.SetActive(false);
		}
	}

	public void InitializeInStoreTutorialHook(AvatarDefinition avatar, Color bannerColor)
	{
		m_avatarUI.Initialize(avatar);
		m_bannerSprite.color = bannerColor;
		m_scoreObject.SetActive(false);
		m_playerNameLabel.gameObject.SetActive(false);
		SetAvatarHighlight(true);
	}

	public void HideScoreDisplay()
	{
		m_scoreObject.gameObject.SetActive(false);
	}

	public void HideAvatar()
	{
		m_playerNameLabel.gameObject.SetActive(false);
		m_avatarUI.gameObject.SetActive(false);
	}

	public void SetObjectiveLabel(string description)
	{
		// Does nothing when no objective label is assigned.
		if (!(m_objectiveLabel == null))
		{
			m_objectiveLabel.gameObject.SetActive(true);
			m_objectiveLabel.text = description;
		}
	}

	public void SetPlayerDisplayName(string displayName)
	{
		m_playerNameLabel.text = displayName;
	}

	public void SetPlayerDisplayScoreToWin(int score)
	{
		m_scoreToWinLabel.text = score.ToString();
	}

	public void UpdateScore(int score)
	{
		m_currentScoreLabel.text = score.ToString();
	}

	public void SetAvatarHighlight(bool highlight)
	{
		m_avatarUI.SetHighlight(highlight);
	}

	public void PokeAvatar()
	{
		m_avatarUI.Flash();
	}

	public void AvatarDoubleClick()
	{
		Singleton<InputHandler>.Instance.OnAvatarDoubleTap(m_player);
	}

	public void PlayDamagedClip()
	{
		m_animation.Play(m_damagedClip.name);
	}

	public void PlayCelebrateClip()
	{
		m_animation.Play(m_celebrateClip.name);
	}

	public void PlayTalkingClip()
	{
		m_animation.Play(m_talkingClip.name);
	}

	public void StopAvatarClip()
	{
		// Rewinding and sampling before stopping leaves the avatar in its first-frame pose instead
		// of frozen mid-clip.
		m_animation.Rewind();
		m_animation.Sample();
		m_animation.Stop();
	}

	public AudioClip GetRandomSpeechAudioClip()
	{
		AvatarDefinition avatarDefinition = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(m_avatarUI.ItemID);
		AudioClip result = null;
		// Returns null when the avatar has no speech clips. Otherwise the int overload of
		// Random.Range excludes its upper bound, so with 3 clips the index is 0, 1 or 2.
		if (avatarDefinition.SpeechBubbleSFX != null && avatarDefinition.SpeechBubbleSFX.Length > 0)
		{
			result = avatarDefinition.SpeechBubbleSFX[UnityEngine.Random.Range(0, avatarDefinition.SpeechBubbleSFX.Length)];
		}
		return result;
	}
}
