/*
 * Shows the league reached, with its sprite and localized name, and plays the fanfare. A coroutine
 * keeps the OK button hidden for m_delay seconds, then shows it and wires it to pop the panel
 * flow.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fanfare for reaching a new league; the OK button shows after m_delay seconds and pops the panel.
/// </summary>
public class LeagueUpFanfarePanel : Panel
{
	[SerializeField] private float m_delay = 3.0f;
	[SerializeField] private BootyButton m_okButton = null;
	[SerializeField] private UISprite m_leagueSprite = null;
	[SerializeField] private UILabel m_leagueLabel = null;
	[SerializeField] private AudioClip m_fanfareAudio = null;

	public void Initialize(int league)
	{
		LeagueInfoItem leagueInfo = LeagueInfo.GetLeagueInfoByIndex(league);
		m_leagueSprite.spriteName = leagueInfo.SpriteName;
		m_leagueLabel.text = LocalizationManager.Instance.GetString(leagueInfo.Name);

		StartCoroutine(ShowOKButton());
		Util.PlaySound(m_fanfareAudio);
	}

	IEnumerator ShowOKButton()
	{
		m_okButton.gameObject.SetActive(false);
		// With the default m_delay of 3.0, the button appears three seconds after Initialize,
		// because the coroutine starts there.
		yield return new WaitForSeconds(m_delay);
		m_okButton.gameObject.SetActive(true);
		m_okButton.RegisterCallback(OnOKPressed);
	}

	private void OnOKPressed()
	{
		AobPanelManager.Instance.PopFlow();
	}
}
