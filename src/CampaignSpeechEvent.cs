/*
 * Campaign event that shows a localized message in one player's speech bubble, typing it out one
 * character at a time. Start runs the typing coroutine through CoroutineKeeper, and taps arrive
 * through the UI manager's screen blocker. While text is still appearing, a tap shows all of it at
 * once. A later tap hides the bubble and sets Complete. Encode and Decode carry Message,
 * PlayerIndex and the Skip flag under the "Skippable" key.
 */
using System;
using System.Collections;
using UnityEngine;

public class CampaignSpeechEvent : CampaignEvent
{
    public string Message;

    public int PlayerIndex;

    private string m_localizedMessage;
    /// <summary>
    /// Time left before the next character is revealed.
    /// </summary>
    private float m_timer;
    /// <summary>
    /// Count of characters shown so far; it equals the message length once typing ends or a tap
    /// skips ahead.
    /// </summary>
    private int m_index;

    public CampaignSpeechEvent()
    {
    }

    public static string GetDescription()
    {
        return "Talk Bubbles";
    }

    public override string Description
    {
        get { return GetDescription(); }
    }

    public override void Start()
    {
        CoroutineKeeper.Instance().StartCoroutine(DoSpeechBubble());
    }

    public override void Update()
    {
    }

    IEnumerator DoSpeechBubble()
    {
        m_localizedMessage = LocalizationManager.Instance.GetString(Message);

        m_index = 0;
        m_timer = 0.0f;

        Singleton<UIManager>.Instance.ScreenBlocker.RegisterCallbackAndActivate(OnTap);

        PlayerInfo info = Singleton<UIManager>.Instance.GetPlayerInfo(PlayerIndex);
        AudioClip soundClip = info.GetRandomSpeechAudioClip();
        info.PlayTalkingClip();
        info.SetAvatarHighlight(true);

        while (!Complete)
        {
            Debug.Log(m_localizedMessage);
            if (!String.IsNullOrEmpty(m_localizedMessage))
            {
                if (m_index < m_localizedMessage.Length)
                {
                    // When the timer runs out, one more character is shown and the timer is reset
                    // to that character's delay. The timer starts at zero, so the first character
                    // appears on the first frame.
                    m_timer -= Time.deltaTime;
                    if (m_timer <= 0.0f)
                    {
                        m_timer = Util.GetTimeForCharacter(m_localizedMessage[m_index]);
                        m_index++;
                    }
                }
            }

            if (!String.IsNullOrEmpty(m_localizedMessage))
            {
                info.Bubble.ShowAlreadyLocalizedMessage(m_localizedMessage.Substring(0, m_index), soundClip);
                // The random speech clip goes only with the first bubble update and is then
                // cleared, so it is not sent again every frame.
                soundClip = null;
            }

            // The coroutine ends as soon as the full text is shown and stops the avatar clip.
            // Closing the bubble is left to OnTap.
            if (m_index == m_localizedMessage.Length)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        info.StopAvatarClip();
    }

    private void OnTap()
    {
        // A non-empty message needs two taps: the first completes the text and the second closes
        // it. An empty message closes on the first tap.
        if (!String.IsNullOrEmpty(m_localizedMessage))
        {
            PlayerInfo info = Singleton<UIManager>.Instance.GetPlayerInfo(PlayerIndex);
            if (m_index == m_localizedMessage.Length)
            {
                info.Bubble.Hide();
                info.SetAvatarHighlight(false);
                Complete = true;
            }
            else
            {
                m_index = m_localizedMessage.Length;
            }
        }
        else
        {
            PlayerInfo info = Singleton<UIManager>.Instance.GetPlayerInfo(PlayerIndex);
            info.Bubble.Hide();
            info.SetAvatarHighlight(false);
            Complete = true;
        }
    }

    public override void Encode(NetworkEncoder encoder)
    {
        encoder.Write("Message", Message);
        encoder.Write("PlayerIndex", PlayerIndex);
        encoder.Write("Skippable", Skip);
    }   
    public override void Decode(NetworkDecoder decoder)
    {
        Message = decoder.ReadString("Message");
        PlayerIndex = decoder.ReadInt("PlayerIndex");
        Skip = SetBoolPropertyValue("Skippable", decoder, true);
    }
}
