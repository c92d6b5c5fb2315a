/*
 * Runs a networked match for the local account, driven by the backend game header. Initialize
 * picks one of three starts: finish an acknowledged game, open the local player's turn, or replay
 * the opponent's moves and then wait. SubmitTurn and Surrender snapshot the header and profile,
 * change them locally, and send the result through the shared SubmitTurn overload, which reports
 * back through success and failure callbacks. Follow-up steps are queued on OnCurrentTurnComplete.
 * CreateEndOfGameState marks the game acknowledged and submits once more before the game-over
 * screen.
 */
using System;
using System.Linq;
using UnityEngine;

public class OnlineMatch : MultiplayerMatch
{
    /// <summary>
    /// DecideWhoWon uses this turn cap to settle the game by victory points. CreateHumanTurn passes
    /// the turns left to the interactive turn; at turn 47 that is 3.
    /// </summary>
    public const int MaxTurnNumberBeforeGameEnd = 50;

    public OnlineMatch(BackendGameHeader header, GameDefinition game)
        : base(header, game)
    {
    }

    public override void Initialize()
    {
        base.Initialize();

        // A local turn that still needs acknowledging leads to the end of the game. Any other
        // local turn opens play. When it is not the local turn, the opponent's moves are replayed
        // and then the waiting state is shown.
        if (Header.IsAccountTurnActive(GameSession.LocalAccountId))
        {
            if (Header.NeedsToAcknowledge(GameSession.LocalAccountId))
            {
                if (Header.GameStatus == BackendGameStatus.Surrendered)
                {
                    // A surrender skips the replay: the turn stored at m_turnNumber, if there is
                    // one, is applied at once.
                    if (Game.Turns.Count > m_turnNumber)
                    {
                        DoTurnInstantly(Game.Turns[m_turnNumber]);
                    }

                    CreateEndOfGameState();
                }
                else
                {
                    // The replay gets CreateEndOfGameState as its follow-up. When there is no
                    // replay (null), that step runs directly.
                    Action startReplay = GetStartReplayAction(CreateEndOfGameState);
                    if (startReplay != null)
                    {
                        startReplay();
                    }
                    else
                    {
                        CreateEndOfGameState();
                    }
                }
            }
            else
            {
                StartNextTurn();
                AttemptToShowTutorialOverlays();
            }
        }
        else
        {
            Action startReplay = GetStartReplayAction(new Action(ActivatePostTurnState));
            if (startReplay != null)
            {
                startReplay();
            }
            else
            {
                ActivatePostTurnState();
            }
        }
    }

    internal override GameModeEnum GetGameMode()
    {
        return GameModeEnum.RankedMatch;
    }

    /// <summary>
    /// Online matches write no local save. Their state reaches the backend through SubmitTurn.
    /// </summary>
    public override void SaveGameIfApplicable()
    {
    }

    protected override void SubmitTurn()
    {
        // The snapshots are taken before the turn is wrapped up and the counter is incremented, so
        // onFailure can restore the header and profile to how they were.
        BackendGameHeader oldHeader = Header.Clone();
        BackendPublicProfile oldProfile = GameSession.Profile.Backend.Clone();

        TurnDefinition oldDefinition;
        TurnDefinition newDefinition;
        TransitionTurn transitionTurn = WrapUpInteractiveTurn(out oldDefinition, out newDefinition);

        GameSession.Achievements.OnSubmitTurn(Header, Game, newDefinition);
        GameSession.Profile.IncCounter(BackendPublicProfile.PlayerCounters.TURNS);

        Action onSuccess = () =>
        {
            UploadEndOfTurnMetrics();
            transitionTurn.Continue();
            // Once the transition turn completes, the player may get the store prompt. In that
            // case the store state's own completion is reassigned to ActivatePostTurnState, so the
            // post-turn state always comes last.
            OnCurrentTurnComplete = () =>
            {
                if (ShouldAskPlayerToVisitStore())
                {
                    CurrentGameState = new VisitStoreState(PlayerTeamIndex);
                    OnCurrentTurnComplete = new Action(ActivatePostTurnState);
                }
                else
                {
                    ActivatePostTurnState();
                }
            };
        };
        Action onFailure = () =>
        {
            // On failure the submitted actions are undone, the snapshots are restored, and the old
            // definition is reopened as the turn in progress so the player can submit again.
            newDefinition.UndoAllActions();
            UpdateHeader(oldHeader);
            GameSession.Profile.InitFromServer(oldProfile);
            StartTurnInProgress(oldDefinition);
        };
        SubmitTurn(onSuccess, onFailure, "Contacting server...", "Please wait while we submit your turn.", "We were unable to submit your turn. Try again?");
    }

    protected void ActivatePostTurnState()
    {
        if (GameIsFinished)
        {
            // Only a local win sets the AskForReview flag, and the settings are saved at once.
            if (Header.WinnerId == GameSession.LocalAccountId)
            {
                PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.AskForReview, true);
                PlayerGameSettingsManager.Instance.Save();
            }

            CreateEndOfGameState();
        }
        else
        {
            // The replay action can be null; in that case OnlineWaitingState hides its replay
            // button.
            CurrentGameState = new OnlineWaitingState(new Action(SurrenderButtonCallback), GetStartReplayAction(new Action(ActivatePostTurnState)));
        }
    }

    protected override void CreateHumanTurn(TurnDefinition previousTurn, TurnDefinition currentTurn)
    {
        CurrentGameState = new OnlineInteractiveTurn(previousTurn, currentTurn, MaxTurnNumberBeforeGameEnd - m_turnNumber, GetMidTurnReplayAction(), new Action(SurrenderButtonCallback));
    }

    protected void SubmitTurn(Action onTurnSubmittedSuccess, Action onTurnSubmittedFailed, string loadingPanelHeader, string loadingPanelBody, string tryAgainMessage)
    {
        // With no network, the alert calls the failure callback when closed and no request is
        // sent.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UI.Alert("Avast!", "Turn submit failed! Please connect to the Internet and try again.", onTurnSubmittedFailed);
            return;
        }

        LoadingPrompt submitTurnLoadingPrompt = UI.Loading(loadingPanelHeader, loadingPanelBody);
        Action<BackendGameResponse> HandleError = delegate (BackendGameResponse response)
        {
            onTurnSubmittedFailed();
        };

        // Either backend call receives the profile counters together with the achievement progress
        // not yet reported.
        BackendAchievementProgress backendProgress = new BackendAchievementProgress(GameSession.Profile.Backend.Counters, GameSession.Achievements.UnreportedProgress);

        Action<BackendGameResponse> onUpdateGame = delegate (BackendGameResponse updateResponse)
        {
            if (updateResponse.Success)
            {
                // The header is replaced with the server's copy before the loading prompt finishes
                // and the success callback runs.
                UpdateHeader(updateResponse.GameHeader);

                submitTurnLoadingPrompt.PerformWhenDone(delegate
                {
                    onTurnSubmittedSuccess();
                });
            }
            else
            {
                submitTurnLoadingPrompt.PerformWhenDone(delegate
                {
                    HandleError(updateResponse);
                });
            }
        };

        // The surrender endpoint is used only while a surrender is unacknowledged.
        // CreateEndOfGameState sets Acknowledged before calling here, so that call goes to
        // UpdateGame.
        if (Header.GameStatus == BackendGameStatus.Surrendered && !Header.Acknowledged)
        {
            GameSession.SurrenderGame(Header.GameId, backendProgress, onUpdateGame);
        }
        else
        {
            GameSession.UpdateGame(Game, Header, Header.Players[GameSession.LocalAccountId], Header.GameStatus, backendProgress, onUpdateGame);
        }
    }

    protected void SurrenderButtonCallback()
    {
        UI.AlertConfirmCancel("Avast!", "Are ye sure ye want to hoist the white flag?", "Surrender", "Cancel", delegate(bool choice)
        {
            // Cancelling does nothing.
            if (choice)
            {
                Surrender();
            }
        });
    }

    protected void Surrender()
    {
        // Closes the confirmation dialog and any other open prompts before the game changes state.
        ModalPrompt.CloseAll();

        BackendGameHeader oldHeader = Header.Clone();
        BackendPublicProfile oldProfile = GameSession.Profile.Backend.Clone();

        // The header is changed locally before anything is sent. Only the non-interactive failure
        // path restores it from oldHeader.
        Header.WinnerId = Header.GetFirstOpponentOf(GameSession.LocalAccountId);
        Header.GameStatus = BackendGameStatus.Surrendered;

        // Runs before submission, so achievement and friend-match counters update even if the
        // surrender later fails.
        OnGameEnd();

        Action onSubmitFailure = null;
        if (InteractiveMode)
        {
            // Interactive mode expects the current state to be a HumanTurn. Its actions so far
            // become a TransitionTurn that starts after all of them, and failure sends the player
            // back to the game list instead of rolling back.
            HumanTurn humanTurn = CurrentGameState as HumanTurn;
            TurnDefinition originalTurnDefinition = humanTurn.CreateDefinition();
            CurrentGameState = new TransitionTurn(originalTurnDefinition, originalTurnDefinition.m_actions.Count());
            onSubmitFailure = delegate
            {
                UI.Alert("Avast!", "There was a problem surrendering this match.  Please try again later!", delegate
                {
                    SceneLoader.LoadFrontend(Frontend.PanelTypes.GameList);
                });
            };
        }
        else
        {
            onSubmitFailure = delegate
            {
                UpdateHeader(oldHeader);
                GameSession.Profile.InitFromServer(oldProfile);

                ActivatePostTurnState();
            };
        }

        Action onSubmitSuccess = delegate
        {
            ActivatePostTurnState();
        };

        // The submission is deferred until the current turn completes.
        OnCurrentTurnComplete = delegate
        {
            SubmitTurn(onSubmitSuccess, onSubmitFailure, "Surrendering", "Your crew has shown their true colors!", "Unable to surrender. Try again?");
        };
    }

    protected override void CreateEndOfGameState()
    {
        CurrentGameState = new EmptyState(); //null state to avoid additional state creation during this one

        Action onSuccess = delegate
        {
            //Check for rewards
            GameSession.InitProfileFromBackendRedeemGameResponse(Header.Results);
            CurrentGameState = new GameOverState();
        };
        Action onFailure = delegate
        {
            SceneLoader.LoadFrontend(Frontend.PanelTypes.GameList);
        };

        // Only the first acknowledgement goes to the server; an already acknowledged game goes
        // straight to onSuccess. If the submission fails, the player is returned to the game list.
        if (Header.NeedsToAcknowledge(GameSession.LocalAccountId))
        {
            Header.Acknowledged = true;
            SubmitTurn(onSuccess, onFailure, "Contacting Server...", "Please wait while we update your game.", "Unable to update game.  Try again?");
        }
        else
        {
            onSuccess();
        }
    }

    protected override void DecideWhoWon()
    {
        base.DecideWhoWon();

        //If the game hasn't been won and we're at max number of turns
        if (!GameIsFinished && m_turnNumber >= MaxTurnNumberBeforeGameEnd)
        {
            //Tie if the highest and lowest teams have the same vp total, otherwise whoever has the highest vp total wins
            IOrderedEnumerable<GameTeam> orderedTeams = Teams.OrderByDescending(team => team.VictoryPoints);

            // The teams are sorted from most to fewest points, so equal first and last totals mean
            // every team is level. Scores of 7 and 7 give a tie; 9 and 7 give the win to the team
            // with 9.
            if (orderedTeams.First().VictoryPoints == orderedTeams.Last().VictoryPoints)
            {
                Header.WinnerId = BackendGameHeader.TieGameAccountId;
            }
            else
            {
                Header.WinnerId = orderedTeams.First().AccountId;
            }
        }
    }

    protected override void OnGameEnd()
    {
        GameSession.Achievements.OnGameEnd(Header, Game);

        // Friend win and loss counters change only in non-ranked games that have a victor.
        if (Victor != null && !Header.IsRankedMatch)
        {
            GameSession.Profile.IncCounter(Victor.AccountId == GameSession.LocalAccountId ? BackendPublicProfile.PlayerCounters.FRIEND_WINS : BackendPublicProfile.PlayerCounters.FRIEND_LOSSES);
        }
    }

    protected void StartTurnInProgress(TurnDefinition turnDefinition)
    {
        // Overwrites the last entry in Game.Turns with this definition, flagged as in progress, so
        // at least one turn must already exist before StartNextTurn resumes it.
        turnDefinition.m_turnInProgress = true;
        int currentTurnIndex = Game.Turns.Count - 1;
        Game.Turns[currentTurnIndex] = turnDefinition;

        StartNextTurn();
    }

    protected bool IsLocalPlayersTurn(int turnNumber)
    {
        // GameMode maps the turn number and team count to the index of the team whose turn it is.
        int playerIndex = GameMode.CurrentPlayerIndexFromTurnNumber(turnNumber, Teams.Length);
        return Teams[playerIndex].AccountId == GameSession.LocalAccountId;
    }

    protected int GetLocalPlayerIndex()
    {
        for (int i = 0; i < Teams.Length; ++i)
        {
            if (Teams[i].AccountId == GameSession.LocalAccountId)
            {
                return i;
            }
        }

        // Returns -1 when the local account is on no team.
        return -1;
    }
}
