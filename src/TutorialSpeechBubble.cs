/*
 * Types a localized message into one player's speech bubble a character at a time and highlights
 * only that player's avatar. Tapping the screen blocker reveals the rest of the text, and the
 * tap-to-continue button completes the step. When m_displayMessageUntil is set, the step completes
 * once the text is fully shown. In that case the bubble stays up until the linked action
 * completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSpeechBubble : TutorialMessageAction
{
    [SerializeField] private int m_playerIndex;
    [SerializeField] private TutorialAction m_displayMessageUntil;

    private int m_index;
    private float m_timer;
    private string m_localizedMessage;
	
    public override void OnInitializationComplete()
	{
        m_localizedMessage = LocalizationManager.Instance.GetString(m_messageCode);
        for (int i = 0; i < Singleton<GameManager>.Instance.Mode.Teams.Length; i++)
        {
            bool highlightAvatar = (i == m_playerIndex);
            Singleton<UIManager>.Instance.GetPlayerInfo(i).SetAvatarHighlight(highlightAvatar);
        }

        var playerInfo = Singleton<UIManager>.Instance.GetPlayerInfo(m_playerIndex);

        StartCoroutine(DoText(playerInfo));

        // On completion the typing coroutine stops and both tap targets are turned off. The bubble
        // is hidden here only when no later action owns its dismissal.
        RegisterActionOnCompletion(() =>
        {
            StopAllCoroutines();
            Singleton<UIManager>.Instance.ScreenBlocker.gameObject.SetActive(false);
            Singleton<UIManager>.Instance.TapToContinue.gameObject.SetActive(false);
            if (m_displayMessageUntil == null)
            {
                playerInfo.Bubble.Hide();
            }
        });

        if (m_displayMessageUntil != null)
        {
            m_displayMessageUntil.RegisterActionOnCompletion(() => playerInfo.Bubble.Hide());
        }

        Singleton<UIManager>.Instance.ScreenBlocker.RegisterCallbackAndActivate(OnTap);

        if (m_displayMessageUntil == null)
        {
            Singleton<UIManager>.Instance.TapToContinue.RegisterCallbackAndActivate(OnNextButtonTap);
        }
    }

    private IEnumerator DoText(PlayerInfo playerInfo)
    {
        // The clip goes out only with the first bubble update and is then cleared, so it is not
        // restarted every frame.
        var soundClip = playerInfo.GetRandomSpeechAudioClip();
        playerInfo.PlayTalkingClip();

        while (true)
        {
            if (!string.IsNullOrEmpty(m_localizedMessage) && m_index < m_localizedMessage.Length)
            {
                m_timer -= Time.deltaTime;
                // m_timer starts at 0, so the first character shows on the first frame. Each later
                // character waits the delay that Util.GetTimeForCharacter gives for the character
                // before it.
                if (m_timer <= 0)
                {
                    m_timer = Util.GetTimeForCharacter(m_localizedMessage[m_index]);
                    m_index++;
                }
            }
            else if (m_displayMessageUntil != null)
            {
                Complete = true;
            }

            if (m_localizedMessage != null)
            {
                playerInfo.Bubble.ShowAlreadyLocalizedMessage(m_localizedMessage.Substring(0 , m_index), soundClip);
                soundClip = null;
            }

            // Stops the talking clip once the whole text is visible, including after a tap jumps
            // to the end.
            if (m_index == m_localizedMessage.Length)
            {
                playerInfo.StopAvatarClip();
            }

            yield return new WaitForEndOfFrame();
        }
    }

    private void OnTap()
    {
        // Reveals the full text but does not complete the step.
        if (m_index < m_localizedMessage.Length)
        {
            //just show the whole thing
            m_index = m_localizedMessage.Length;
        }
    }

    private void OnNextButtonTap()
    {
        m_index = m_localizedMessage.Length;
        if (m_displayMessageUntil == null)
        {
            Complete = true;
        }
    }
}
