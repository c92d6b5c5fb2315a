/*
 * Runs a local match in which every turn is a HumanTurn on the same device, with no backend
 * submission. SubmitTurn closes the turn, uploads metrics and resumes the transition. It then
 * queues either the game-over state or a save, an optional store visit and the end-of-turn
 * interstitial. Saves go to the session's pass-and-play path.
 */
using System;

public class PassAndPlayMatch : MultiplayerMatch
{
    public PassAndPlayMatch(BackendGameHeader header, GameDefinition game)
        : base(header, game)
        {}

    public override void Initialize()
    {
        base.Initialize();

        StartNextTurn();
        AttemptToShowTutorialOverlays();
    }

    protected override void SubmitTurn()
    {
        TurnDefinition oldDefinition;
        TurnDefinition newDefinition;
        TransitionTurn transitionTurn = WrapUpInteractiveTurn(out oldDefinition, out newDefinition);

        UploadEndOfTurnMetrics();

        transitionTurn.Continue();

        // Checked after the transition resumes. A finished game goes straight to
        // CreateEndOfGameState, with no store prompt.
        if (GameIsFinished)
        {
            OnCurrentTurnComplete = new Action(CreateEndOfGameState);
        }
        else
        {
            OnCurrentTurnComplete = delegate ()
            {
                SaveGameIfApplicable();

                if (ShouldAskPlayerToVisitStore())
                {
                    CurrentGameState = new VisitStoreState(PlayerTeamIndex);
                    OnCurrentTurnComplete = delegate()
                    {
                        CurrentGameState = CreatePostSubmissionGameState();
                    };
                }
                else
                {
                    CurrentGameState = CreatePostSubmissionGameState();
                }
            };
        }
    }

    protected override void CreateEndOfGameState()
    {
        CurrentGameState = new GameOverState();
        SaveGameIfApplicable();
    }

    internal override GameModeEnum GetGameMode()
    {
        return GameModeEnum.PassAndPlay;
    }

    protected override void OnGameEnd()
    {
        // Pass-and-play records no achievements or friend counters at game end.
        return;
    }

    protected override void CreateHumanTurn(TurnDefinition previousTurn, TurnDefinition currentTurn)
    {
        // Passes null for the surrender callback.
        CurrentGameState = new HumanTurn(previousTurn, currentTurn, GetMidTurnReplayAction(), null);
    }

    public override void SaveGameIfApplicable()
    {
        // Without a valid session nothing is saved.
        if (!GameSession.IsValid())
        {
            return;
        }

        string savePath = GameSession.GetPassAndPlaySavePath();
        // A human turn in an unfinished game is saved as a turn in progress; every other case
        // saves the whole game.
        if (CurrentGameState is HumanTurn && !GameIsFinished)
        {
            SaveTurnInProgress(savePath);
        }
        else
        {
            SaveGame(savePath);
        }
    }

    protected virtual GameState CreatePostSubmissionGameState()
    {
        // Virtual, so a subclass can replace the interstitial that leads into StartNextTurn.
        return new PassAndPlayEndOfTurnState(new Action(StartNextTurn));
    }
}
