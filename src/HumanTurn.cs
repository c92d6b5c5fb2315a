/*
 * Runs the local player's interactive turn: Initialize prepares the card dock, buttons and action
 * point display, then takes over tap input and camera panning. Every queued action or undo
 * refreshes the UI through UpdateUI and asks the mode to save. m_actions holds groups of action
 * bundles, and Undo peels groups off its end. The in-game menu hides the interactive UI while open
 * and restores it through a close action, and OnStateEnded destroys the menu if it is still open
 * when the state ends.
 */
using System;
using System.Linq;
using UnityEngine;

public class HumanTurn : PlayerTurn
{
    /// <summary>
    /// Inclusive upper bound: the submit button is highlighted once the player has 3 or fewer
    /// action points left.
    /// </summary>
    private const int MaximumApForSubmitHighlight = 3;

    protected PlayerInfo m_playerInfo;
    private readonly Action m_onReplay;
    private readonly Action m_onSurrender;
    /// <summary>
    /// Non-null only while the in-game menu is open; the menu's close action and OnStateEnded both
    /// reset it to null.
    /// </summary>
    protected MenuPanel m_menuPanel;

    public HumanTurn(TurnDefinition previousTurn, TurnDefinition currentTurn, Action onReplay, Action onSurrender)
        : base(previousTurn, currentTurn, (actions) => new ActiveTurnAnimator(actions))
    {
        m_onReplay = onReplay;
        m_onSurrender = onSurrender;
    }

    public override void Initialize()
    {
        base.Initialize();

        Singleton<UIManager>.Instance.BottomWoodBarPrefab.SetActive(true);

        Singleton<UIManager>.Instance.CardDockUI.ClearDock();
        // A fresh turn marks the cards the player used on the previous turn. A resumed turn passes
        // 0 instead, since its history is already restored.
        if (!m_turn.m_turnInProgress)
        {
            Singleton<UIManager>.Instance.CardDockUI.FillDock(m_player.Deck.GetHand(), m_previousTurn.m_cardsUsedLastTurn);
        }
        else
        {
            Singleton<UIManager>.Instance.CardDockUI.FillDock(m_player.Deck.GetHand(), 0);
        }

        Singleton<UIManager>.Instance.CardDockUI.ShowDock();

        Singleton<UIManager>.Instance.SubmitTurnButton.gameObject.SetActive(true);
        Singleton<UIManager>.Instance.ActionPointGizmo.gameObject.SetActive(true);

        // Each button gets its callback here, and the button is activated at the same time.
        Singleton<UIManager>.Instance.MenuButton.RegisterCallbackAndActivate(delegate { ShowMenu(); });
        Singleton<UIManager>.Instance.StoreButton.RegisterCallbackAndActivate(delegate { StorePanel.Create(); });
        
        m_playerInfo = Singleton<UIManager>.Instance.GetPlayerInfo(Singleton<GameManager>.Instance.PlayerTeamIndex);
        m_playerInfo.UndoButton.RegisterCallback(Undo);

        // The animator is told how many action groups already exist, which matters when a saved
        // turn is resumed with actions already queued.
        m_turnAnimator.Reset(m_actions.Count);

        UpdateUI();

        Mode.EnableHighlightTiles(true);

        // InputHandler keeps only one tap handler, so this replaces whatever handler the previous
        // state registered.
        Singleton<InputHandler>.Instance.RegisterTapHandler(HandleTap);
        Singleton<GameManager>.Instance.GlobeCam.AllowCameraPanning = true;

        if (Mode.EnablePanToStartPositionOnTurnStart)
        {
            Singleton<GameManager>.Instance.GlobeCam.PanToStartPosition(Singleton<GameManager>.Instance.PlayerTeamIndex);
        }
        
        Mode.SaveGameIfApplicable();
    }

    /// <summary>
    /// Every queued action updates the action points, the undo button and the submit highlight,
    /// then saves, so a resumed game includes it.
    /// </summary>
    public override void QueueAction(GameActionBundle actionBundle)
    {
        base.QueueAction(actionBundle);
        UpdateUI();
        Mode.SaveGameIfApplicable();
    }

    /// <summary>
    /// Works backwards through the action groups, undoing each bundle in reverse order, and stops
    /// after the first group whose bundles had begun or finished playing visually. For example,
    /// with groups A, B and C where only B has started visually, C and then B are undone, and A
    /// stays. If no group has started, every group is undone. An empty list undoes nothing and
    /// skips the save and the counters.
    /// </summary>
    protected void Undo()
    {
        int numActionsToUndo = 0;
        for (int ii = m_actions.Count - 1; ii >= 0; ii--)
        {
            bool visuallyStarted = false;
            for (int jj = m_actions[ii].Count() - 1; jj >= 0; jj--)
            {
                GameActionBundle action = m_actions[ii].ElementAt(jj);
                visuallyStarted |= action.PerformingVisualActions || action.VisuallyComplete;
                action.Undo();
            }

            numActionsToUndo++;
            if (visuallyStarted)
            {
                break;
            }
        }
        // The removed groups are exactly the trailing ones undone by the loop.
        m_actions.RemoveRange(m_actions.Count - numActionsToUndo, numActionsToUndo);

        Singleton<InputHandler>.Instance.CancelSelection();
        UpdateUI();
        if (numActionsToUndo > 0)
        {
            Mode.SaveGameIfApplicable();
            if (GameSession.Profile != null)
            {
                GameSession.Profile.IncCounter(BackendPublicProfile.PlayerCounters.UNDOS);
            }
            Singleton<GameManager>.Instance.m_metrics.m_numTimesUndoTapped++;
        }
    }

    /// <summary>
    /// If something is selected, a tile was tapped, and the selection can act on that tile, the
    /// click's result is queued. Any other tap toggles the selection instead: tapping the selected
    /// object clears it, tapping another object selects it, and tapping nothing clears it.
    /// </summary>
    protected override void HandleTap(BaseTile tappedTile, ISelectable tappedSelectable)
    {
        ISelectable currentSelection = Singleton<GameManager>.Instance.Selected;
        var clearSelection = new Action(() =>
        {
            if (tappedSelectable != null)
            {
                Singleton<GameManager>.Instance.Selected = currentSelection != tappedSelectable ? tappedSelectable : null;
                TryPokeAvatar(tappedSelectable);
            }
            else
            {
                Singleton<GameManager>.Instance.Selected = null;
            }
        });

        if (currentSelection != null && tappedTile != null)
        {
            Unit unit = currentSelection as Unit;

            if (currentSelection.CanPerformAbilityOnTile(tappedTile))
            {
                QueueAction(currentSelection.Click(tappedTile));
                // The selection survives only when it is a Unit that can still act and asks to
                // stay selected, and the game has not ended.
                if (Singleton<GameManager>.Instance.Mode.GameIsFinished || unit == null || !unit.CanPerformAbilities() || !unit.KeepSelected())
                {
                    Singleton<GameManager>.Instance.Selected = null;
                }
            }
            else
            {
                clearSelection.Invoke();
            }
        }
        else
        {
            clearSelection.Invoke();
        }
    }

    /// <summary>
    /// The undo button appears only when at least one action group exists, so Undo is never offered
    /// on an empty history.
    /// </summary>
    protected virtual void UpdateUI()
    {
        if (m_actions.Count > 0)
        {
            ActivateUI(m_playerInfo.UndoButton);
        }
        else
        {
            m_playerInfo.UndoButton.gameObject.SetActive(false);
        }

        Singleton<UIManager>.Instance.ActionPoints.text = m_player.m_actionPoints.ToString();
        Singleton<UIManager>.Instance.CardDockUI.UpdateAP();
        Singleton<UIManager>.Instance.SubmitTurnButtonHighlight.SetActive(m_player.m_actionPoints <= MaximumApForSubmitHighlight);
    }

    protected override void HideInteractiveUI()
    {
        // The blocker goes up before the buttons are hidden, so no input reaches the board while
        // the menu is open.
        Singleton<UIManager>.Instance.ScreenBlocker.gameObject.SetActive(true);

        Singleton<UIManager>.Instance.SubmitTurnButton.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.StoreButton.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.MenuButton.gameObject.SetActive(false);
        m_playerInfo.UndoButton.gameObject.SetActive(false);
    }

    protected override void ShowInteractiveUI()
    {
        ActivateUI(Singleton<UIManager>.Instance.SubmitTurnButton);
        ActivateUI(Singleton<UIManager>.Instance.StoreButton);
        ActivateUI(Singleton<UIManager>.Instance.MenuButton);

        // UpdateUI decides again whether undo is shown, so it is not simply switched back on.
        UpdateUI();

        Singleton<UIManager>.Instance.ScreenBlocker.gameObject.SetActive(false);
    }

    protected override void HandleDoubleTap(BaseTile tappedTile, ISelectable tappedSelectable)
    {
        ShowBackOfCard(tappedTile, tappedSelectable);
    }

    protected override void HandleAvatarDoubleTap(BackendPlayer player)
    {
        Prompt avatarRapSheetPrompt = UI.CreatePromptAndShow(Singleton<AobPanelManager>.Instance.PanelPrefabs.AvatarRapSheetPrompt);
        var avatarRapSheet = NGUITools.AddChild(avatarRapSheetPrompt.gameObject, Singleton<AobPanelManager>.Instance.PanelPrefabs.AvatarRapSheetVisual.gameObject).GetComponent<AvatarRapSheet>();
        avatarRapSheet.Initialize(delegate (AvatarRapSheet rapSheet) { ShowAvatarInfo(avatarRapSheetPrompt, rapSheet, player); });
    }

    protected override void ShowAvatarInfo(Prompt avatarRapSheetPrompt, AvatarRapSheet avatarRapSheet, BackendPlayer player)
    {
        base.ShowAvatarInfo(avatarRapSheetPrompt, avatarRapSheet, player);

        // For placeholder accounts the player is compared with the visible current player, not the
        // local account, to decide whether this player's deck setup should be used.
        bool isPlaceHolder = BackendGameHeader.GetDummyAccountIds().Contains(player.AccountId);
        bool shouldUsePlayerDeckConfig = isPlaceHolder ? player.AccountId == Singleton<GameManager>.Instance.VisibleCurrentPlayer.AccountId : player.AccountId == GameSession.LocalAccountId;//make sure player is local player.  

        avatarRapSheet.StartCoroutine(avatarRapSheet.CardsInPlay.InitializeAsync(shouldUsePlayerDeckConfig, player.DeckConfig, player.AccountId == Singleton<GameManager>.Instance.VisibleCurrentPlayer.AccountId, (CardDefinition cardDefinition) =>
           {
               // Double-tapping a card inside the rap sheet closes the prompt first, and the
               // card's own double-tap view runs as a close action.
               avatarRapSheetPrompt.AddCloseAction(delegate { AvatarRapSheet.OnCardDoubleTap(cardDefinition); });
               avatarRapSheetPrompt.Close();
           }));
    }

    protected virtual void ShowMenu()
    {
        HideInteractiveUI();

        m_menuPanel = Singleton<UIManager>.Instance.CreateMenuPanel();
        m_menuPanel.AddCloseAction(delegate {
            m_menuPanel = null;
            ShowInteractiveUI();
        });

        // Replay and surrender buttons are enabled only when their callback exists. Pressing one
        // queues the callback as a close action and then closes the panel, so the callback runs
        // after the menu is gone.
        var addLeaveCloseAction = new Action<BootyButton, Action> ((button, action) => {
            button.Activated = action != null;
            button.RegisterCallback(delegate {
                        if (action != null)
                        {
                            m_menuPanel.AddCloseAction(action);
                        }
                        m_menuPanel.Close();
                    });
        });

        addLeaveCloseAction(m_menuPanel.ReplayButton, m_onReplay);
        addLeaveCloseAction(m_menuPanel.SurrenderButton, m_onSurrender);
        m_menuPanel.HelpButton.RegisterCallback(delegate{
            m_menuPanel.AddCloseAction(delegate {
                Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help);
            });
            m_menuPanel.Close();
        });

        m_menuPanel.ExitButton.RegisterCallback(delegate{
            m_menuPanel.AddCloseAction(delegate {
                SceneLoader.LoadFrontend(Frontend.PanelTypes.GameList);
            });
            m_menuPanel.Close();
        });
    }

    public override void OnStateEnded()
    {
        base.OnStateEnded();

        if (m_menuPanel != null)
        {
            // Destroying the panel directly means its close action, which would show the
            // interactive UI again, is not relied on once the turn has ended.
            UnityEngine.Object.Destroy(m_menuPanel.gameObject);
            m_menuPanel = null;
        }
    }

    protected override void AdditionalBackOfCardInitialization(CardBackPanel cardBackPanel, ISelectable selectable)
    {
        if (selectable != null)
        {
            // Only the first action whose ability is a TrashAbility is used. The discard button is
            // registered only when one exists, and it is enabled according to CanPerformAbility.
            var actionToUse = selectable.GetActions(ability => ability is TrashAbility).FirstOrDefault();
            var trashAbility = actionToUse != null ? actionToUse.m_action as TrashAbility : null;
            if (trashAbility != null)
            {
                cardBackPanel.RegisterDiscardAction(trashAbility.CanPerformAbility(), delegate
                {
                    // The card panel closes before the trash action is queued through QueueAction,
                    // so the UI refresh and the save apply.
                    cardBackPanel.Close();
                    QueueAction(trashAbility.PerformAction(null));
                });
            }
        }
    }
}
