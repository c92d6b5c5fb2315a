/*
 * Shows a captain level-up screen with the avatar's full-body sprite, new level, name and any gold
 * reward. Initialize stores the values, starts DoFanfare and plays the fanfare sound. DoFanfare
 * fills in the widgets, keeps the buttons hidden for m_delay seconds, then shows OK, which pops
 * the panel flow, and Share when the Facebook integration is active.
 */
using System.Collections;
using UnityEngine;

public class CaptainLevelUpFanfarePanel : Panel
{
	[SerializeField] private float m_delay = 5.0f;

	[SerializeField] private BootyButton m_okButton = null;
	[SerializeField] private BootyButton m_shareButton = null;
	[SerializeField] private UISprite m_avatarSprite = null;
	[SerializeField] private UILabel m_label = null;
	[SerializeField] private UILabel m_NameLabel = null;
	[SerializeField] private UILabel m_rewardLabel = null;

	[SerializeField] private AudioClip m_fanfareAudio = null;

	private AvatarDefinition m_avatarDefinition;
	private int m_newLevel;
	private int m_goldAwarded;

	public void Initialize(AvatarDefinition avatarDefinition, int newLevel, int goldAwarded)
	{
		m_avatarDefinition = avatarDefinition;
		m_newLevel = newLevel;
		m_goldAwarded = goldAwarded;

		StartCoroutine(DoFanfare());

		Util.PlaySound(m_fanfareAudio);
	}

	IEnumerator DoFanfare()
	{
		m_avatarSprite.atlas = m_avatarDefinition.Atlas;
		m_avatarSprite.spriteName = m_avatarDefinition.FullBodySpriteName;

		m_label.text = m_newLevel.ToString();
		// The localized avatar name is cut to fit the label with an ellipsis.
		Util.TruncateWithEllipses(m_NameLabel, LocalizationManager.Instance.GetString(m_avatarDefinition.DisplayName));

		m_okButton.gameObject.SetActive(false);
		m_shareButton.gameObject.SetActive(false);

		// The reward line is shown only for a positive gold amount; zero or less leaves it empty.
		if (m_goldAwarded > 0)
		{
			m_rewardLabel.text = string.Format("Nicely Done Matey! +{0} Gold", m_goldAwarded);
		}
		else
		{
			m_rewardLabel.text = string.Empty;
		}

		// With the default 5 s delay the screen cannot be dismissed or shared until the fanfare
		// has played that long.
		yield return new WaitForSeconds(m_delay);

		m_okButton.gameObject.SetActive(true);
		m_okButton.RegisterCallback(OnOKPressed);

		if (SocialNetworkFacebook.Instance.Active())
		{
			m_shareButton.gameObject.SetActive(true);
			m_shareButton.RegisterCallback(OnSharePressed);
		}
	}

	private void OnOKPressed()
	{
		AobPanelManager.Instance.PopFlow();
	}

	private void OnSharePressed()
	{
		SocialNetworkFacebook.Instance.ShareLevelUp(m_avatarDefinition, m_newLevel);
	}
}
