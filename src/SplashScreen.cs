using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Full-screen cover shown while the game connects, loads asset bundles or changes level. The start
/// screen shows the game logo, the interstitial a tip. It outlives level loads, is found through its
/// "SplashScreen" tag, and destroys itself once faded out.
/// </summary>
public class SplashScreen : MonoBehaviour
{
	public enum SplashScreenType
	{
		GameLogoStartScreen,
		Interstitial
	}

	[SerializeField] private UIPanel m_panel = null;
	[SerializeField] private UILabel m_textLabel = null;
	[SerializeField] private GameObject m_logo = null;
	[SerializeField] private GameObject m_tip = null;
	[SerializeField] private UILabel m_tipTitleLabel = null;
	[SerializeField] private UILabel m_tipMessageLabel = null;
	[SerializeField] private UISprite m_tipSprite = null;
	[SerializeField] private BootyButton m_advanceButton = null;
	[SerializeField] private float m_fadeSeconds = 0.5f;

	private SplashScreenType m_screenType;
	private OnlineDefines.InterstitialDesc m_currentTip;

	public void SetScreenType(SplashScreenType screenType)
	{
		m_screenType = screenType;
		m_logo.SetActive(screenType == SplashScreenType.GameLogoStartScreen);
		m_tip.SetActive(screenType == SplashScreenType.Interstitial);
		m_advanceButton.gameObject.SetActive(false);
	}

	public SplashScreenType GetScreenType()
	{
		return m_screenType;
	}

	public void SetText(string text)
	{
		m_textLabel.text = text;
	}

	public void SetAlpha(float alpha)
	{
		m_panel.alpha = alpha;
	}

	/// <summary>
	/// Shows the tip the interstitial manager picks next.
	/// </summary>
	public void GetNextTip()
	{
		m_currentTip = InterstitialManager.Instance.GetRandomTipForCategory(string.Empty);
		if (m_currentTip != null)
		{
			m_tipTitleLabel.text = LocalizationManager.Instance.GetString(m_currentTip.m_Title);
			m_tipMessageLabel.text = LocalizationManager.Instance.GetString(m_currentTip.m_Message);
			m_tipSprite.spriteName = m_currentTip.m_sprite;
		}
	}

	public void FadeIn(Action onFadedIn)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(1f, onFadedIn));
	}

	public void FadeOut()
	{
		StopAllCoroutines();
		StartCoroutine(Fade(0f, () => Destroy(gameObject)));
	}

	/// <summary>
	/// Called once the work behind the interstitial is done: a tip with an advance button waits for
	/// the player to press it, otherwise onContinue runs at once.
	/// </summary>
	public void ActivityFinished(Action onContinue)
	{
		if (m_currentTip == null || string.IsNullOrEmpty(m_currentTip.m_AdvanceButton))
		{
			onContinue();
			return;
		}

		m_advanceButton.gameObject.SetActive(true);
		m_advanceButton.SetPrimaryLabel(m_currentTip.m_AdvanceButton);
		m_advanceButton.RegisterCallback(delegate
		{
			m_advanceButton.gameObject.SetActive(false);
			onContinue();
		});
	}

	private IEnumerator Fade(float targetAlpha, Action onDone)
	{
		float startAlpha = m_panel.alpha;
		float startTime = Time.time;
		while (Time.time < startTime + m_fadeSeconds)
		{
			m_panel.alpha = Mathf.Lerp(startAlpha, targetAlpha, (Time.time - startTime) / m_fadeSeconds);
			yield return null;
		}

		m_panel.alpha = targetAlpha;
		if (onDone != null)
		{
			onDone();
		}
	}
}
