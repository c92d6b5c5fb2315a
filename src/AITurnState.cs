/*
 * Runs a computer-controlled player's turn. BeginThinking fills the card dock, pushes a thinking
 * panel and starts the Think coroutine. Think repeatedly searches chains of ability uses and keeps
 * the chain with the highest points per action point. It applies that chain logically, so the next
 * search starts from the new state, and queues its bundles for the TransitionAnimator. The search
 * tries each move, recurses into follow-up moves up to a depth set by difficulty, then undoes the
 * move. Update reports completion through the onComplete callback once searching, animation and
 * modal prompts have all finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

public class AITurnState : PlayerTurn
{
    /// <summary>
    /// Localization keys passed to UI.AlertConfirmCancel when the menu button is pressed during the
    /// AI turn.
    /// </summary>
    private const string RETURN_TO_MAP      = "button_label_return_to_map";
    private const string RETURN_TO_MAP_BODY = "campaign_return_to_map_body";
    private const string CONTINUE           = "button_label_continue";
    private const string EXIT               = "button_label_exit_to_map";

    /// <summary>
    /// Key shown on the thinking panel after each ability's search finishes.
    /// </summary>
    private const string ThinkMessage = "ai_think_panel_message";

    /// <summary>
    /// Invoked at most once: Update calls it on the first idle frame and then clears it.
    /// </summary>
    private System.Action m_onComplete;
    /// <summary>
    /// True from BeginThinking until Think leaves its loop, so PerformingActions stays true while
    /// the search runs.
    /// </summary>
    private bool m_thinking;
    /// <summary>
    /// Set only after ShowThinkPanel's one-second delay, so Update does not turn the whirligig on
    /// for searches that finish sooner.
    /// </summary>
    private bool m_startedThinking;
    /// <summary>
    /// Null until the CreateAndPushFlow callback assigns it.
    /// </summary>
    private AIThinkingPanel m_aiThinkingPanel;
    protected readonly CampaignScenario m_scenario;

    /// <summary>
    /// Each Think run adds a new builder here and points CurrentLog at it.
    /// AIUtils.WriteStartTurnLog and PossibleMove.Report append to CurrentLog, so Think must have
    /// set it first.
    /// </summary>
    public static List<StringBuilder> Logs = new List<StringBuilder>();
    public static StringBuilder CurrentLog = null;

    /**********************/
    /* Public Functions   */
    /**********************/
    public AITurnState(CampaignScenario scenario, TurnDefinition previousTurn, TurnDefinition turnDefinition, System.Action onComplete) :
        base(previousTurn, turnDefinition, delegate(List<IEnumerable<GameActionBundle>> actions)
    {
        // The animator factory always builds a TransitionAnimator, and Think and
        // OnMenuButtonPressed cast m_turnAnimator back to that type.
        return new TransitionAnimator(actions);
    })
    {
        m_scenario = scenario;
        m_onComplete = onComplete;
    }

    public override bool PerformingActions()
    {
        // The turn stays busy while the base turn is animating, while the AI is still searching,
        // or while any modal prompt, such as the return-to-map alert, is open.
        return base.PerformingActions() || m_thinking || ModalPrompt.AreThereCurrentlyOpenModalPrompts();
    }

    public bool Thinking
    {
        get { return m_thinking; }
    }

    public override void Update()
    {
        base.Update();

        if (m_aiThinkingPanel != null && m_startedThinking)
        {
            // After the delay, the whirligig shows only while no queued actions are animating.
            m_aiThinkingPanel.SetWhirligigActive(!base.PerformingActions());
        }

        // Completion fires on the first frame where nothing is busy; clearing the callback keeps
        // later frames from firing it again.
        if (!PerformingActions())
        {
            if (m_onComplete != null)
            {
                m_onComplete();
            }

            m_onComplete = null;
        }
    }

    public void BeginThinking()
    {
        // Fill the dock with our hand while the AI is thinking
        Singleton<UIManager>.Instance.CardDockUI.FillDock(m_player.Deck.GetHand(), 0);

        m_thinking = true;

        CreateThinkPanel();

        // Think runs as a coroutine on CoroutineKeeper, so the search is spread over many frames
        // instead of blocking one.
        CoroutineKeeper.Instance().StartCoroutine(Think());

        // Force interstitials on at the start of every AI match
        PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.ShowInterstitials, true);
        PlayerGameSettingsManager.Instance.Save();

        Singleton<UIManager>.Instance.MenuButton.RegisterCallbackAndActivate(OnMenuButtonPressed);
    }

    public override void OnStateEnded()
    {
        base.OnStateEnded();

        // Pops the flow that CreateThinkPanel pushed.
        Singleton<AobPanelManager>.Instance.PopFlow();
    }

    /**********************/
    /* Private Functions  */
    /**********************/
    void CreateThinkPanel()
    {
        // The panel arrives through a callback, so m_aiThinkingPanel may still be null when this
        // call returns.
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<AIThinkingPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.AIThinkingPanel,
            delegate(AIThinkingPanel panel)
            {
                m_aiThinkingPanel = panel;
                m_aiThinkingPanel.Initialize();
                m_aiThinkingPanel.SetWhirligigActive(false);
            }
        );

        // Delay the think panel briefly, because sometimes the AI thinks so fast
        // that the panel pops in and out too quickly
        CoroutineKeeper.Instance().StartCoroutine(ShowThinkPanel());
    }

    private IEnumerator ShowThinkPanel()
    {
        yield return new WaitForSeconds(1.0f);

        m_startedThinking = true;

        if (m_aiThinkingPanel != null)
        {
            m_aiThinkingPanel.SetWhirligigActive(true);
        }
    }

    private IEnumerator Think()
    {
        HandyTimer.Reset();

        CurrentLog = new System.Text.StringBuilder();
        Logs.Add(CurrentLog);

        AIUtils.WriteStartTurnLog();

        // Keeps choosing moves while current victory points plus the victory point tiles the team
        // already holds stay below PointsToWin. Example: with PointsToWin 5, 3 points and 2 held
        // tiles give 5, which is not below 5, so no search runs.
        while (Singleton<GameManager>.Instance.PlayerTeam.VictoryPoints + AIUtils.GetScorePotential(Singleton<GameManager>.Instance.PlayerTeam) < Singleton<GameManager>.Instance.Mode.Header.PointsToWin)
        {
            // Root score for this pass; each move found starts from a copy made through new
            // AIScore(previousScore).
            AIScore oldScore = new AIScore(null);

            int timerIndex = HandyTimer.Start("Thinking");

            List<PossibleMove> allPossibleMoves = new List<PossibleMove>();
            // Copied to a list so the enumeration is finished before the search starts applying
            // and undoing moves.
            List<ISelectable> selectables = new List<ISelectable>(AIUtils.GetAllSelectableObjectsWithAbilities());
            CurrentLog.AppendLine();
            for (int i = 0; i < selectables.Count; i++)
            {
                var selectable = selectables[i];
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // The name is used only for the per-selectable timing line in the log.
                string name = "Unknown";
                if (selectable is BaseBehaviour<BaseCard>)
                {
                    name = "Card: " + ((BaseBehaviour<BaseCard>)selectable).GetComponent<Card>().Info.GetDisplayName();
                }
                else if (selectable is BaseBehaviour<BaseEntity>)
                {
                    name = "Entity: " + ((BaseBehaviour<BaseEntity>)selectable).GetComponent<ObjectInfoProvider>().GetDisplayName();
                }

                List<IUserAbility> abilities = new List<IUserAbility>(selectable.GetAbilities(delegate(IUserAbility ability) { return ability.CanPerformAbility(); }));
                for (int j = 0; j < abilities.Count; j++)
                {
                    var ability = abilities[j];
                    // Yielding the nested coroutine waits for the whole recursive search for this
                    // ability before moving on; every move found is appended to allPossibleMoves.
                    yield return CoroutineKeeper.Instance().StartCoroutine(RecursivelyGetMovesFromSelectable(allPossibleMoves, ability, oldScore, null, null, 0));

                    m_aiThinkingPanel.SetThinkMessage(ThinkMessage);
                }
                sw.Stop();
                CurrentLog.AppendLine(string.Format("{0} - {1}ms", name, sw.ElapsedMilliseconds));
            }

            CurrentLog.AppendLine();

            // Comparing b to a sorts in descending order, so the first element has the highest
            // points per action point.
            allPossibleMoves.Sort(delegate (PossibleMove a, PossibleMove b)
                {
                return b.m_scoreContainer.GetPointsPerAP().CompareTo(a.m_scoreContainer.GetPointsPerAP());
   });

            HandyTimer.Stop(timerIndex);

            // The turn ends when no move exists or when even the best one scores at most -37.5
            // points per action point.
            if (!allPossibleMoves.Any() || allPossibleMoves.First().m_scoreContainer.GetPointsPerAP() <= -37.5)
            {
                break;
            }

            PossibleMove bestMove = allPossibleMoves.First();
            bestMove.Report();
            // Walks from the chosen step back to the root through m_previousMove, then reverses.
            // Example: a chain A, B, C chosen at C is collected as C, B, A and reversed to A, B,
            // C.
            List<GameActionBundle[]> moves = new List<GameActionBundle[]>();
            while (bestMove != null)
            {
                moves.Add(bestMove.m_actions);
                bestMove = bestMove.m_previousMove;
            }

            moves.Reverse();

            // Applying the chain logically makes the next pass search from the resulting board;
            // m_actions keeps the bundles for animation, and the animator is told the new total.
            AIUtils.DoLogicalMoves(moves.ToArray());
            m_actions.AddRange(moves.ToArray());
            ((TransitionAnimator)m_turnAnimator).SetNumActionsToAnimate(m_actions.Count);
        }

        CurrentLog.AppendLine("Remaining Action Points: " + Singleton<GameManager>.Instance.CurrentActionPoints);
        // Cleared only here, after the loop ends, so PerformingActions can fall to false once the
        // queued animations finish.
        m_thinking = false;

        if (!m_aiThinkingPanel.GetWhirligigActive())
        {
            CoroutineKeeper.Instance().StopCoroutine(ShowThinkPanel());
        }

        m_aiThinkingPanel.SetWhirligigActive(false);

        // Appends the HandyTimer results collected since the Reset at the start of Think.
        HandyTimer.Report(CurrentLog);
    }

    /// <summary>
    /// Builds one PossibleMove for each tile that the ability's GetTargets returns for targetTiles,
    /// each linked to previousMove.
    /// </summary>
    private IEnumerable<PossibleMove> GetPossibleMoves(IUserAbility userAbility, AIScore previousScore, PossibleMove previousMove, HashSet<BaseTile> targetTiles)
    {
        List<PossibleMove> result = new List<PossibleMove>();

        foreach (var tile in userAbility.GetTargets(targetTiles))
        {
            result.Add(new PossibleMove(userAbility, tile, previousMove));
        }

        return result;
    }

    /// <summary>
    /// Depth-first search that records every reachable chain in allMoves. Each target becomes a
    /// move with its action bundles, a score copied from previousScore, bonus points and involved
    /// entities. Follow-ups are searched next, and UndoLogicalMoves then reverts the move's bundles
    /// before the next target is tried.
    /// </summary>
    private IEnumerator RecursivelyGetMovesFromSelectable(List<PossibleMove> allMoves, IUserAbility userAbility, AIScore previousScore, PossibleMove previousMove, HashSet<BaseTile> targetTiles, int depth)
    {
        List<PossibleMove> possibleMoves = new List<PossibleMove>(GetPossibleMoves(userAbility, previousScore, previousMove, targetTiles));

        foreach (var newMove in possibleMoves)
        {
            newMove.m_actions = GetGameActionBundleSequence(newMove.CreateAction());
            newMove.m_scoreContainer = new AIScore(previousScore);
            newMove.AssignBonusPoints();
            newMove.DetermineInvolvedEntities();
            allMoves.Add(newMove);

            List<ISelectable> otherSelectables = new List<ISelectable>();
            // Below the depth limit, every selectable may follow. At the limit, only the same
            // selectable may follow, and only if it can still act.
            if (depth < GetMaxDepth())
            {
                otherSelectables.AddRange(AIUtils.GetAllSelectableObjectsWithAbilities());
            }
            else if (userAbility.Selectable.CanPerformAbilities())
            {
                otherSelectables.Add(userAbility.Selectable);
            }

            foreach (var otherSelectable in otherSelectables)
            {
                // Depth rises only when control passes to another selectable. With a limit of 2 at
                // depth 0, the same selectable stays at 0 and another goes to 1; at depth 1,
                // another would reach 2 and is skipped. With a limit of 1, only the same
                // selectable ever continues.
                var newDepth = depth + (otherSelectable == userAbility.Selectable ? 0 : 1);
                if(newDepth >= GetMaxDepth())
                {
                    continue;
                }

                List<IUserAbility> otherAbilities = new List<IUserAbility>(otherSelectable.GetAbilities(delegate (IUserAbility ability) { return ability.CanPerformAbility(); }));
                foreach (var otherAbility in otherAbilities)
                {
                    HashSet<BaseTile> tiles = new HashSet<BaseTile>();
                    // Follow-ups by the same selectable are always explored; another selectable is
                    // explored only when the current move's ability approves the branch through
                    // ShouldAIBranch.
                    if (otherSelectable == userAbility.Selectable || newMove.m_ability.ShouldAIBranch(newMove, otherAbility, tiles))
                    {
                        if(!tiles.Any())
                        {
                            tiles = null;
                        }
                        yield return CoroutineKeeper.Instance().StartCoroutine(RecursivelyGetMovesFromSelectable(allMoves, otherAbility, previousScore, newMove, null, newDepth));
                        // Waiting a frame after each branch spreads the search across frames.
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            // Reverting this move here returns the board to previousMove's state before the next
            // target in the outer loop.
            AIUtils.UndoLogicalMoves(new GameActionBundle[][] { newMove.m_actions });
        }

        yield return new WaitForEndOfFrame();
    }

    private int GetMaxDepth()
    {
        // Normal and Hard allow chains across two selectables; any other difficulty keeps a chain
        // to one selectable.
        switch(AIUtils.GetDifficulty())
        {
            case BackendPlayer.AIType.Normal:
            case BackendPlayer.AIType.Hard:
                {
                    return 2;
                }
            default:
                {
                    return 1;
                }
        }
    }

    protected virtual void OnMenuButtonPressed()
    {
        CampaignMatch campaignMatch = Singleton<GameManager>.Instance.Mode as CampaignMatch;
        TransitionAnimator animator = m_turnAnimator as TransitionAnimator;
        // Animation pauses while the alert is open. Cancelling resumes it; confirming stores the
        // scenario id for the map and loads the campaign map.
        animator.Paused = true;

        UI.AlertConfirmCancel(RETURN_TO_MAP, RETURN_TO_MAP_BODY, EXIT, CONTINUE, delegate(bool choice)
            {
                if (choice)
                {
                    Frontend.ReturnToMapScenario = CampaignMatchBuiler.GetScenarioId(campaignMatch.HumanPlayer.Avatar, m_scenario);
                    SceneLoader.LoadCampaignMap(campaignMatch.HumanPlayer.Avatar);
                }
                else
                {
                    animator.Paused = false;
                }
            });
    }
}
