/// <summary>
/// The end of a match: shows the victory screen for the mode's header.
/// </summary>
public class GameOverState : GameState
{
    public override void Initialize()
    {
        base.Initialize();

        GameMode mode = Mode;
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<VictoryScreen>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Victory, delegate(VictoryScreen victoryScreen)
        {
            victoryScreen.HomeButton.RegisterCallback(delegate
            {
                SceneLoader.LoadFrontend(Frontend.PanelTypes.GameList);
            });
            victoryScreen.ReplayButton.RegisterCallback(delegate
            {
                SceneLoader.LaunchGame(new GameDataBundle(mode.Game, mode.Header, GameModeEnum.Replay));
            });
            // Fanfare only for online results, which carry rewards. The buttons show once the
            // animations are done, and the next-game refresh runs on the shown button.
            victoryScreen.Initialize(mode.Header, mode.Header.Results != null, delegate
            {
                victoryScreen.NextGameButton.SetButtonState(GameSession.NumActiveGamesAvailable() > 0 ? NextGameButton.NextGameButtonState.NextGame : NextGameButton.NextGameButtonState.Checking);
                NextGame.PretendToRefreshNextGameButton(victoryScreen.NextGameButton);
            });
        });
    }
}
