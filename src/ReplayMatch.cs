/// <summary>
/// Watches a recorded game: the opening spawns are applied at once, then every turn is replayed in
/// order, ending on the game over screen.
/// </summary>
public class ReplayMatch : GameMode
{
    public ReplayMatch(BackendGameHeader header, GameDefinition game) : base(header, game) {}

    internal override GameModeEnum GetGameMode()
    {
        return GameModeEnum.Replay;
    }

    public override void Initialize()
    {
        base.Initialize();

        m_turnNumber = 0;
        DoTurnInstantly(Game.Turns[0]);
        ReplayNextTurn();
    }

    private void ReplayNextTurn()
    {
        ++m_turnNumber;
        if (m_turnNumber < Game.Turns.Count)
        {
            CurrentGameState = new ReplayTurn(Game.Turns[m_turnNumber]);
            OnCurrentTurnComplete = ReplayNextTurn;
        }
        else
        {
            CurrentGameState = new GameOverState();
        }
    }
}
