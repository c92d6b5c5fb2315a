/*
 * Shows the pass-the-device panel between pass-and-play turns and saves the ShowInterstitials
 * flag. When the panel is pressed, it is destroyed and the continuation runs; PassAndPlayMatch
 * passes StartNextTurn as that continuation.
 */
using System;
using UnityEngine;

public class PassAndPlayEndOfTurnState : GameState
{
    private readonly Action m_onContinue;
    private InGameUIWidget m_panel;

    public PassAndPlayEndOfTurnState(Action onContinue)
    {
        m_onContinue = onContinue;
    }

    public override void Initialize()
    {
        base.Initialize();
        m_panel = Singleton<UIManager>.Instance.CreatePassAndPlayEndTurnPanel();
        m_panel.RegisterCallback(new InGameUIWidget.InteractionCallbackDelegate(OnContinue));

        PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.ShowInterstitials, true);
        PlayerGameSettingsManager.Instance.Save();
    }

    private void OnContinue()
    {
        // The panel is destroyed before the continuation, so the next state starts without it.
        UnityEngine.Object.Destroy(m_panel.gameObject);

        m_onContinue();
    }
}
