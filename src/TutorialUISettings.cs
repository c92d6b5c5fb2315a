/*
 * Applies stored UI visibility settings when the step starts, then completes immediately.
 * TutorialUISettingsData holds one flag per main UI element plus settings for each player's info
 * panel.
 */
using System;
using UnityEngine;

public class TutorialUISettings : TutorialAction
{
    [SerializeField] private TutorialUISettingsData m_settings = new TutorialUISettingsData();

    public override void OnInitializationComplete()
    {
        m_settings.SetupUI();
        Complete = true;
    }
}

[Serializable]
public class TutorialUISettingsData
{
    public bool APWidget = true;
    public bool CardDock = true;
    public bool SubmitButton = true;
    public bool MenuButton = true;
    public bool StoreButton = true;
    public bool BottomBar = true;

    /// <summary>
    /// Holds two entries by default; SetupUI passes each entry its array index as the player index.
    /// </summary>
    public PlayerInfo.PlayerInfoSettings[] m_playerInfoSettings = new PlayerInfo.PlayerInfoSettings[2];

    /// <summary>
    /// Each flag directly sets its element active or inactive; every element defaults to shown.
    /// </summary>
    public void SetupUI()
    {
        Singleton<UIManager>.Instance.ActionPointGizmo.SetActive(APWidget);
        Singleton<UIManager>.Instance.BottomWoodBarPrefab.SetActive(BottomBar);
        Singleton<UIManager>.Instance.CardDockUI.gameObject.SetActive(CardDock);
        Singleton<UIManager>.Instance.SubmitTurnButton.gameObject.SetActive(SubmitButton);
        Singleton<UIManager>.Instance.MenuButton.gameObject.SetActive(MenuButton);
        Singleton<UIManager>.Instance.StoreButton.gameObject.SetActive(StoreButton);

        for (int i = 0; i < m_playerInfoSettings.Length; i++)
        {
            m_playerInfoSettings[i].SetupUI(i);
        }
    }
}
