using System.Linq;

/// <summary>
/// Match against computer players, played on this device: AI players think and act on their own
/// turns and every turn is final as soon as it ends. The first turn starts on the first update,
/// once the subclass has finished setting up.
/// </summary>
public abstract class AIMatch : MultiplayerMatch
{
    private bool m_started;

    protected AIMatch(BackendGameHeader header, GameDefinition game) : base(header, game) {}

    internal override GameModeEnum GetGameMode()
    {
        return GameModeEnum.Campaign;
    }

    /// <summary>
    /// The AI reads its distance tables from the finished map.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        BaseTile[] tiles = Singleton<HexWorld>.Instance.Tiles;
        AIUtils.InitializeMovementTables(tiles, AIUtils.CalcTileDistances(tiles));
    }

    public override void Update()
    {
        if (!m_started)
        {
            m_started = true;
            StartNextTurn();
        }

        base.Update();
    }

    protected override void StartNextTurn()
    {
        StartTurn();
    }

    protected override void CreateHumanTurn(TurnDefinition previousTurn, TurnDefinition currentTurn)
    {
        BackendPlayer player = Header.GetOrderedPlayers().ElementAtOrDefault(currentTurn.m_playerIndex);
        if (player.AI != BackendPlayer.AIType.None)
        {
            AITurnState aiState = new AITurnState(null, previousTurn, currentTurn, SubmitTurn);
            CurrentGameState = aiState;
            aiState.BeginThinking();
        }
        else
        {
            CurrentGameState = new HumanTurn(previousTurn, currentTurn, GetMidTurnReplayAction(), null);
        }
    }

    protected override void SubmitTurn()
    {
        TurnDefinition oldDefinition;
        TurnDefinition newDefinition;
        TransitionTurn transitionTurn = WrapUpInteractiveTurn(out oldDefinition, out newDefinition);
        transitionTurn.Continue();

        if (GameIsFinished)
        {
            OnCurrentTurnComplete = CreateEndOfGameState;
        }
        else
        {
            OnCurrentTurnComplete = StartNextTurn;
        }
    }

    /// <summary>
    /// Nothing is recorded for matches against the computer.
    /// </summary>
    protected override void OnGameEnd()
    {
    }

    protected override void CreateEndOfGameState()
    {
        CurrentGameState = new GameOverState();
    }
}
