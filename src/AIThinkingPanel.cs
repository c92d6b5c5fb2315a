/*
 * Shows an AI player's thinking state as a label and a spinning indicator, and can loop
 * speech-bubble quips for that player. Initialize(int) resets the label to 0%, then starts the
 * ShowQuip coroutine, which picks a random quip from the avatar's quip pools and types it out one
 * character at a time. After each quip it pauses and starts the next, so the quips keep going
 * until the coroutine stops or a quip comes back empty.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class AIThinkingPanel : Panel
{
	private const string GeneralAIQuipFormat = "ai_quip_{0:000}";
	private const int GeneralAIQuipCount = 28;

	[SerializeField] private UILabel m_label = null;
	[SerializeField] private GameObject m_whirligig = null;
	[SerializeField] private UIAnchor m_anchor = null;
	[SerializeField] private float m_displayInterval = 5.0f;
	[SerializeField] private float m_quipInterval = 15.0f;

	#region Initialization
	public void Initialize()
	{
		SetPercentage(0);
		m_anchor.uiCamera = AobPanelManager.Instance.GetComponent<Camera>();
	}

	public void Initialize(int playerIndex)
	{
		Initialize();
		StartCoroutine(ShowQuip(playerIndex));
	}
	#endregion Initialization

	public void SetPercentage(int percentage)
	{
		// A value of 45 becomes "45%", which is passed through LocalizationManager.GetString like
		// any other message.
		SetThinkMessage(percentage.ToString() + "%");
	}

	public void SetThinkMessage(string message)
	{
		m_label.text = LocalizationManager.Instance.GetString(message);
	}

	public void SetWhirligigActive(bool active)
	{
		m_whirligig.SetActive(active);
	}

	public bool GetWhirligigActive()
	{
		return m_whirligig.activeSelf;
	}

	public IEnumerator ShowQuip(int playerIndex)
	{
		AvatarDefinition avatar = GameManager.Instance.Teams[playerIndex].Avatar;
		PlayerInfo playerInfo = UIManager.Instance.GetPlayerInfo(playerIndex);

		// These two arrays are built from the same pool list, so each index pairs a pool's format
		// string with its quip count for GetRandomString.
		string[] formatStrings = avatar.QuipPools.Select(entry => entry.QuipFormatString).ToArray();
		int[] stringCounts = avatar.QuipPools.Select(entry => entry.QuipCount).ToArray();

		// An avatar with no quip pools logs an error and ends the coroutine without showing any
		// bubble.
		if (formatStrings.Length == 0 || stringCounts.Length == 0)
		{
			Debug.LogError("No AI quips found for avatar!");
			yield break;
		}

		while (true)
		{
			string localizedMessage = LocalizationManager.Instance.GetRandomString(formatStrings, stringCounts);
			if (string.IsNullOrEmpty(localizedMessage))
			{
				Debug.LogError("Error showing AI quip!");
				yield break;
			}

			float timer = 0.0f;
			int index = 0;

			playerInfo.PlayTalkingClip();
			// The bubble opens empty with a random speech clip so the audio starts before any text
			// appears.
			playerInfo.Bubble.ShowAlreadyLocalizedMessage(string.Empty, playerInfo.GetRandomSpeechAudioClip());
			while (index < localizedMessage.Length)
			{
				// The timer starts at 0, so the first character shows on the first frame; after
				// that each character waits Util.GetTimeForCharacter for the one before it, and at
				// most one character is added per frame.
				timer -= Time.deltaTime;
				if (timer <= 0.0f)
				{
					timer = Util.GetTimeForCharacter(localizedMessage[index]);
					index++;
				}
				playerInfo.Bubble.ShowAlreadyLocalizedMessage(localizedMessage.Substring(0, index), null);
				yield return new WaitForEndOfFrame();
			}

			playerInfo.StopAvatarClip();
			// With the defaults the full quip is held for 5 s, shown again as a temporary message,
			// and the next quip starts 15 s later.
			yield return new WaitForSeconds(m_displayInterval);
			playerInfo.Bubble.ShowTemporaryMessage(localizedMessage, 0.0f, 1.0f, null);
			yield return new WaitForSeconds(m_quipInterval);
		}
	}
}
