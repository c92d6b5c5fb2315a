/// <summary>
/// Asks the player, once, whether to visit the store; done when the question is answered and the
/// store is closed again.
/// </summary>
public class VisitStoreState : GameState
{
    private readonly int m_playerIndex;
    private bool m_answered;

    public VisitStoreState(int playerIndex)
    {
        m_playerIndex = playerIndex;
    }

    public override void Initialize()
    {
        base.Initialize();

        PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.AskedToVisitStore, true);
        PlayerGameSettingsManager.Instance.Save();

        // The asked player's captain stays shown while the question is open.
        PlayerInfo playerInfo = Singleton<UIManager>.Instance.GetPlayerInfo(m_playerIndex);
        ActivateUI(playerInfo);
        playerInfo.SetAvatarHighlight(true);
        UI.AlertConfirmCancel("Avast!", "Visit the store to stock up for your next battle?", "Store", "Later", delegate(bool choice)
        {
            if (choice)
            {
                StorePanel.Create();
            }
            m_answered = true;
        });
    }

    public override bool PerformingActions()
    {
        return !m_answered || ModalPrompt.AreThereCurrentlyOpenModalPrompts() || Singleton<AobPanelManager>.Instance.NumPanelsOnStack > 1;
    }
}
