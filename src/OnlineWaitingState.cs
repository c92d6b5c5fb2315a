/*
 * Holds the board after the local player's turn while waiting for the opponent. Initialize builds
 * the end-of-turn panel with each team's score, wires the menu, next-game, surrender and replay
 * buttons, and starts the session refresh loop. A coroutine hosted on the panel polls the game
 * list once a second until it is the local account's turn. It then fetches the game and relaunches
 * the game scene once the UI is idle. OnStateEnded destroys the panel, which also stops the
 * coroutine.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class OnlineWaitingState : GameState
{
    private readonly Action m_onSurrender;
    private readonly Action m_onReplay;
    private OnlineTurnEndPanel m_onlineTurnEndPanel;

    public OnlineWaitingState(Action onSurrender, Action onReplay)
    {
        m_onSurrender = onSurrender;
        m_onReplay = onReplay;
    }

    public override void Initialize()
    {
        base.Initialize();

        m_onlineTurnEndPanel = Singleton<UIManager>.Instance.CreateOnlineTurnEndPanel();
        for (int i = 0; i < Mode.Teams.Length; i++)
        {
            // The panel's player slots and the UI colours follow team order. Header.Players is
            // looked up by each team's account id.
            m_onlineTurnEndPanel.Players[i].Initialize(Mode.Header.Players[Mode.Teams[i].AccountId], Mode.Teams[i].VictoryPoints, Mode.Game.PointsToWin, GameDefinition.UIColors[i]);
        }
        m_onlineTurnEndPanel.MenuButton.RegisterCallback(delegate
        {
            SceneLoader.LoadFrontend(Frontend.PanelTypes.GameList);
        });
        // Starts as NextGame if any active game is available, otherwise as Checking.
        m_onlineTurnEndPanel.NextGameButton.SetButtonState(GameSession.NumActiveGamesAvailable() > 0 ? NextGameButton.NextGameButtonState.NextGame : NextGameButton.NextGameButtonState.Checking);
        NextGame.PretendToRefreshNextGameButton(m_onlineTurnEndPanel.NextGameButton);
        m_onlineTurnEndPanel.SurrenderButton.RegisterCallback(delegate
        {
            m_onSurrender();
        });
        if (m_onReplay != null)
        {
            m_onlineTurnEndPanel.ReplayButton.RegisterCallback(delegate
            {
                m_onReplay();
            });
        }
        else
        {
            // Without a replay action the button is hidden instead of being wired up.
            m_onlineTurnEndPanel.ReplayButton.gameObject.SetActive(false);
        }

        GameSession.StartGameRefreshLoop();
        // The coroutine runs on the panel, so destroying the panel in OnStateEnded stops the
        // polling.
        m_onlineTurnEndPanel.StartCoroutine(LoadNextTurn());

        PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.ShowInterstitials, true);
        PlayerGameSettingsManager.Instance.Save();
    }

    public override void OnStateEnded()
    {
        base.OnStateEnded();
        UnityEngine.Object.Destroy(m_onlineTurnEndPanel.gameObject);
        m_onlineTurnEndPanel = null;
    }

    private IEnumerator LoadNextTurn()
    {
        // Relies on GameSession.GameList, which the refresh loop started in Initialize keeps
        // updated.
        while (!GameSession.GameList.Any(header => (header.GameId == Mode.Header.GameId) && header.IsAccountTurnActive(GameSession.LocalAccountId)))
        {
            yield return new WaitForSeconds(1f);
        }

        BackendGameResponse backendResponse = null;
        yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.GetGame(GameSession.SessionId, Mode.Header.GameId, Mode.Header.LastUpdateTimestamp, true, (BackendGameResponse response) =>
        {
            backendResponse = response;
        }));

        // If the fetch fails, or the fetched header shows it is not the local turn, the coroutine
        // ends without launching.
        if (backendResponse != null && backendResponse.Success)
        {
            if (backendResponse.GameHeader != null && backendResponse.GameHeader.IsAccountTurnActive(GameSession.LocalAccountId))
            {
                while (true)
                {
                    // Waits frame by frame until no modal prompt is open and only one panel is on
                    // the stack. It then opens an empty prompt, pauses half a second and launches
                    // the fetched game.
                    if (!ModalPrompt.AreThereCurrentlyOpenModalPrompts() && Singleton<AobPanelManager>.Instance.NumPanelsOnStack == 1)
                    {
                        UI.EmptyModalPrompt();
                        yield return new WaitForSeconds(0.5f);
                        SceneLoader.LaunchGame(new GameDataBundle(backendResponse.Blob, backendResponse.GameHeader, Mode.GetGameMode()));
                    }

                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
