/*
 * Base game mode for turn-based multiplayer matches. Initialize replays completed turns instantly
 * and stops at a turn marked in progress. CreateInteractiveTurn then takes that turn out of the
 * history, or creates an empty one, and hands it to the subclass through CreateHumanTurn. The
 * submit button leads through a confirmation to SubmitTurn, and WrapUpInteractiveTurn appends the
 * finished turn, switches to a transition state and decides the winner. Replays swap in a
 * ReplayTurn and continue through OnCurrentTurnComplete. Saving a turn in progress adds it to
 * Game.Turns only for the write.
 */
using System;
using System.Linq;
using UnityEngine;

public abstract class MultiplayerMatch : GameMode
{
    protected MultiplayerMatch(BackendGameHeader header, GameDefinition game) : base(header, game) {}

    /// <summary>
    /// The match takes player input only while the current state is a HumanTurn.
    /// </summary>
    public override bool InteractiveMode { get { return CurrentGameState is HumanTurn; } }
    
    protected override bool AllowHighlightTiles() { return true; }

    public override Action<GameActionBundle> GetTrashCallback()
    {
        var playerTurn = CurrentGameState as PlayerTurn;
        // Trash actions go into the active player turn's queue; outside a player turn the base
        // callback is used.
        return playerTurn != null ? playerTurn.QueueAction : base.GetTrashCallback();
    }

    public override void Initialize()
    {
        base.Initialize();

        // After this loop, m_turnNumber is either the index of the in-progress turn or
        // Game.Turns.Count.
        m_turnNumber = 0;
        while (m_turnNumber < Game.Turns.Count)
        {
            TurnDefinition turnDefinition = Game.Turns[m_turnNumber];

            //Stop at the turn still in progress
            if (turnDefinition.m_turnInProgress)
            {
                break;
            }

            this.DoTurnInstantly(turnDefinition);
            m_turnNumber++;
        }
    }

    protected virtual void StartNextTurn()
    {
        var onReplaysComplete = GetStartReplayAction(CreateInteractiveTurn);
        // The previous turn is replayed first only if the last stored turn is complete, the
        // always-show-replays setting is on, and a replay is possible; the interactive turn
        // follows when the replay finishes.
        if (!Game.Turns.Last().m_turnInProgress && PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.AlwaysShowReplays) && onReplaysComplete != null)
        {
            onReplaysComplete();
        }
        else
        {
            CreateInteractiveTurn();
        }
    }

    protected void StartTurn()
    {
        if (GameIsFinished)
        {
            CreateEndOfGameState();
        }
        else
        {
            CreateInteractiveTurn();
        }
    }

    protected abstract void CreateHumanTurn(TurnDefinition previousTurn, TurnDefinition currentTurn);

    protected abstract void SubmitTurn();
    protected abstract void OnGameEnd();
    protected abstract void CreateEndOfGameState();

    protected void CreateInteractiveTurn()
    {
        TurnDefinition lastTurn = Game.Turns.Last();
        TurnDefinition turnInProgress = null;

        //If the last Turn in the turn history is the turn currently in progress, remove it from the turn history (we'll add all user actions back when we're done)
        //If not, a new turn was just created on me
        if (lastTurn.m_turnInProgress)
        {
            // With 5 stored turns and the last still in progress, m_turnNumber becomes 4 and that
            // turn is removed, leaving 4. Otherwise m_turnNumber becomes 5 and a new empty turn is
            // started for the player's team.
            m_turnNumber = Game.Turns.Count - 1;
            Game.Turns.RemoveAt(m_turnNumber);
            turnInProgress = lastTurn;
        }
        else
        {
            m_turnNumber = Game.Turns.Count;
            turnInProgress = TurnDefinition.CreateEmptyTurn(PlayerTeamIndex, 0);
        }

        TurnDefinition previousTurn = GetPreviousTurn(PlayerTeamIndex);
        CreateHumanTurn(previousTurn, turnInProgress);

        Singleton<UIManager>.Instance.SubmitTurnButton.RegisterCallback(OnSubmitButtonPressed);
        // Cleared so that a replay's continuation cannot fire again during the interactive turn.
        OnCurrentTurnComplete = null;
    }

    protected virtual void DecideWhoWon()
    {
        // The first team in Teams order that reaches PointsToWin wins, so ties go to that team. If
        // no team qualifies, WinnerId is left unchanged.
        GameTeam winningTeam = Teams.FirstOrDefault(team => team.VictoryPoints >= Game.PointsToWin);
        if (winningTeam != null)
        {
            Header.WinnerId = winningTeam.AccountId;
        }
    }

    protected TransitionTurn WrapUpInteractiveTurn(out TurnDefinition oldDefinition, out TurnDefinition newDefinition)
    {
        ModalPrompt.CloseAll();

        PlayerTurn playerTurn = CurrentGameState as PlayerTurn;
        // The definition is captured before and after end-of-turn actions are added. The
        // transition state receives the count of actions recorded before them.
        oldDefinition = playerTurn.CreateDefinition();

        playerTurn.AddEndOfTurnActions();
        newDefinition = playerTurn.CreateDefinition();

        Game.Turns.Add(newDefinition);

        // After CreateInteractiveTurn, Game.Turns.Count equals m_turnNumber, so this index is the
        // definition just added.
        TransitionTurn transitionState = new TransitionTurn(Game.Turns[m_turnNumber], oldDefinition.m_actions.Count());
        CurrentGameState = transitionState;

        DecideWhoWon();
        if (GameIsFinished)
        {
            Header.GameStatus = BackendGameStatus.Ended;
            OnGameEnd();
        }

        return transitionState;
    }

    protected void UploadEndOfTurnMetrics()
    {
        Singleton<GameManager>.Instance.m_metrics.UploadMetrics();
        Singleton<GameManager>.Instance.m_metrics = new InGameMetricsTracker();

        // A count of one means the first turn of the match was just submitted, so the match start
        // is logged once.
        if (Game.Turns.Count == 1)
        {
            MetricsManager.Log(new DataMetricGeneric(DataMetric.MetricType.GameMatch, "MatchSource", GetGameMode().ToString(), 1));
        }
    }

    protected void SaveTurnInProgress(string filename)
    {
        // Requires the current state to be a HumanTurn. The turn is written, flagged as in
        // progress, only if it has actions, and is then removed so the in-memory history is
        // unchanged.
        HumanTurn humanTurn = CurrentGameState as HumanTurn;

        bool isTurnInProgress = false;
        TurnDefinition turnInProgress = humanTurn.CreateDefinition();
        if (turnInProgress.m_actions.Any())
        {
            isTurnInProgress = true;
            turnInProgress.m_turnInProgress = true;
            Game.Turns.Add(turnInProgress);
        }
        GameDataBundle.WriteToFile(filename, new GameDataBundle(Game, Header, GetGameMode()));

        //Remove the false turn
        if (isTurnInProgress)
        {
            Game.Turns.RemoveAt(Game.Turns.Count - 1);
        }
    }

    protected void SaveGame(string filename)
    {
        GameDataBundle.WriteToFile(filename, new GameDataBundle(Game, Header, GetGameMode()));
    }
    
    protected void OnSubmitButtonPressed()
    {
        Singleton<InputHandler>.Instance.CancelSelection();

        // maximum action points that can be carried over is 6 less than the max action points available.
        int maximumCarryOver = Singleton<GameManager>.Instance.PlayerTeam.MaxActionPoints - 6;

        int carryOverActionPoints = Mathf.Clamp(Singleton<GameManager>.Instance.CurrentActionPoints, 0, maximumCarryOver);

        string message = "Are you sure?";

        if (carryOverActionPoints < Singleton<GameManager>.Instance.CurrentActionPoints)
        {
            message = string.Format("{0} of your unused action points will be carried over to your next turn and the rest will be lost.", carryOverActionPoints);
        }
        else if (carryOverActionPoints > 0)
        {
            message = string.Format("Your {0} unused action point{1} will be carried over to your next turn.", carryOverActionPoints, (carryOverActionPoints > 1) ? "s" : string.Empty);
        }

        UI.AlertConfirmCancel("Submit Turn?", message, "Submit", "Cancel", (bool choice) => {
            if (choice)
            {
                SubmitTurn();
            }
        });
    }

    /// <summary>
    /// A replay needs more than one stored turn.
    /// </summary>
    protected bool IsPreviousTurnReplayPossible()
    {
        return Game.Turns.Count > 1;
    }

    protected Action GetMidTurnReplayAction()
    {
        Action replayAction = null;
        if (IsPreviousTurnReplayPossible())
        {
            replayAction = () =>
            {
                HumanTurn humanTurn = CurrentGameState as HumanTurn;
                // The live turn is finished, captured, undone from the board and flagged as in
                // progress. After the previous turn is replayed, it is re-added, and StartTurn
                // resumes it through CreateInteractiveTurn.
                humanTurn.SkipToEnd();

                TurnDefinition turnInProgress = humanTurn.CreateDefinition();
                turnInProgress.UndoAllActions();
                turnInProgress.m_turnInProgress = true;

                // Before this, m_turnNumber points one past the last completed turn, so
                // decrementing it selects that turn.
                m_turnNumber--;
                TurnDefinition previousTurn = Game.Turns[m_turnNumber];
                ReplayTurn state = new ReplayTurn(previousTurn);
                CurrentGameState = state;

                OnCurrentTurnComplete = delegate {
                    Game.Turns.Add(turnInProgress);
                    StartTurn();
                };
            };
        }
        return replayAction;
    }

    protected Action GetStartReplayAction(Action onReplayComplete)
    {
        Action replayAction = null;
        if (IsPreviousTurnReplayPossible())
        {
            replayAction = () =>
            {
                // Always replays the last stored turn, and then hands control to onReplayComplete.
                TurnDefinition previousTurn = Game.Turns[Game.Turns.Count - 1];
                ReplayTurn state = new ReplayTurn(previousTurn);
                CurrentGameState = state;
                OnCurrentTurnComplete = onReplayComplete;
            };
        }
        return replayAction;
    }

    protected virtual bool ShouldAskPlayerToVisitStore()
    {
        return GameSession.DoesPlayerNeedStoreTutorial() && !PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.AskedToVisitStore);
    }

    protected virtual void AttemptToShowTutorialOverlays()
    {
        // Runs only until the tutorial flag is set. The flag is saved before the overlays are
        // shown, so they appear once at most.
        if (PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.FinishedTutorial))
        {
            return;
        }

        Action closeAction = null;
        var replayPlayerTurn = CurrentGameState as ReplayTurn;
        if (replayPlayerTurn != null)
        {
            // A replay underway is paused while the overlays are open and resumed by their close
            // action.
            replayPlayerTurn.Paused = true;

            closeAction = delegate ()
            {
                replayPlayerTurn.Paused = false;
            };
        }

        PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.FinishedTutorial, true);
        PlayerGameSettingsManager.Instance.Save();

        var tutorialOverlays = UI.CreatePromptAndShow(Singleton<AobPanelManager>.Instance.PanelPrefabs.TutorialOverlays) as TutorialOverlays;
        tutorialOverlays.Initialize(closeAction);
    }
}
