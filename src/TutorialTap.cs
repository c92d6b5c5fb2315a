using System;
using UnityEngine;

/// <summary>
/// Base for steps that wait for a tap. On initialization it sets whether the globe camera may pan
/// and which team the player acts as, and trims the hint messages. Subclasses call ShowTalkBubble
/// after a wrong tap to show a random hint briefly in player 0's bubble, and HideTalkBubble after
/// the right one.
/// </summary>
public abstract class TutorialTap : TutorialAction, ITutorialMultiMessageProvider
{
    [SerializeField] private int m_teamIndex;
    [SerializeField] private bool m_allowScrolling = true;
    [SerializeField, HideInInspector] private string[] m_messages = new string[0];

    public override void OnInitializationComplete()
    {
        Singleton<GameManager>.Instance.GlobeCam.AllowCameraPanning = m_allowScrolling;
        m_tutorialState.PlayerIndex = m_teamIndex;

        for (int i = 0; i < m_messages.Length; i++)
        {
            m_messages[i] = m_messages[i].Trim();
        }
    }

    protected void ShowTalkBubble()
    {
        if (m_messages != null && m_messages.Length > 0)
        {
            var playerInfo = Singleton<UIManager>.Instance.GetPlayerInfo(0);
            AudioClip soundClip = playerInfo.GetRandomSpeechAudioClip();
            // The int overload of Random.Range excludes its upper bound, so any index from 0 to
            // Length-1 can be picked.
            playerInfo.Bubble.ShowTemporaryMessage(m_messages[UnityEngine.Random.Range(0, m_messages.Length)], 2f, 1f, soundClip);
        }
    }
    protected void HideTalkBubble()
    {
        Singleton<UIManager>.Instance.GetPlayerInfo(0).Bubble.Hide();
    }
}
