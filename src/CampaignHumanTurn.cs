/*
 * Human-player turn for campaign matches. Initialize shows a "turn N / total" button that opens
 * the objectives prompt, then schedules a win check for the end of the frame; every queued action
 * repeats that check. The check applies end-of-turn and start-of-turn abilities, evaluates the
 * scenario objective, undoes both, and only then asks the match to submit an auto-win. The pause
 * menu is rebuilt with objectives, restart, return-to-map and help entries, and each entry's
 * action runs after the menu closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignHumanTurn : HumanTurn
{
	/// <summary>
	/// These constants are localization keys passed to LocalizationManager or the alert helpers,
	/// not display text.
	/// </summary>
	private const string RETURN_TO_MAP = "button_label_return_to_map";
	private const string HELP = "button_label_help";
	private const string RESTART = "button_label_restart";
    private const string REBUILD = "button_label_rebuild";
	private const string OBJECTIVES = "button_label_objectives";
	private const string CONTINUE = "button_label_continue";
	private const string RESTART_PUZZLE = "button_label_restart_puzzle";
	private const string EXIT = "button_label_exit_to_map";
	private const string TURN = "campaign_turn_label";
    private const string RESTART_PUZZLE_BODY = "campaign_restart_puzzle_body";
    private const string RETURN_TO_MAP_BODY = "campaign_return_to_map_body";
    private const string REBUILD_DECK_HEADER = "campaign_rebuild_deck_header";
    private const string REBUILD_DECK_BODY = "campaign_rebuild_deck_body";

	private readonly CampaignMatch m_campaignMatch;
	private readonly CampaignScenario m_scenario;

	public CampaignHumanTurn(CampaignMatch campaignMatch,
							 CampaignScenario scenario,
							 TurnDefinition previousTurn,
							 TurnDefinition currentTurn,
							 System.Action onReplay,
							 System.Action onSurrender)
		: base(previousTurn, currentTurn, onReplay, onSurrender)
	{
		m_campaignMatch = campaignMatch;
		m_scenario = scenario;
	}
	
	public override void Initialize()
	{
		base.Initialize();
		
		Singleton<UIManager>.Instance.TurnNumberButton.gameObject.SetActive(true);
		// Example: on the third human turn of a scenario whose one-star limit is 10, the label is
		// the localized turn word, a newline, then "3 / 10".
		Singleton<UIManager>.Instance.TurnNumber.text = LocalizationManager.Instance.GetString(TURN) + "\n" + m_campaignMatch.HumanPlayerTurnNumber + " / " + m_campaignMatch.TotalTurnsAllowed;
		Singleton<UIManager>.Instance.TurnNumberButton.RegisterCallbackAndActivate(() => 
		{
			this.CreateObjectivesPrompt();
		});					
		
		//Check for auto-win without passing any turns.
		Singleton<GameManager>.Instance.StartCoroutine(this.CheckWinStart());
	}

	public override void QueueAction(GameActionBundle actionBundle)
	{
		base.QueueAction(actionBundle);
		// Any queued action may complete the objective, so the win check runs right after the base
		// class queues it.
		this.CheckAutoWin();
	}
	
	protected override void UpdateUI()
	{
		base.UpdateUI();
		
		m_campaignMatch.UpdatePlayerInfoUI();
	}

	private IEnumerator CheckWinStart()
	{
		// Defers the first check to the end of the frame, after Initialize has returned.
		yield return new WaitForEndOfFrame();
		
		this.CheckAutoWin();
	}

	/// <summary>
	/// Ability moves are really applied to the game state so that ObjectiveCompleted sees their
	/// effects.
	/// </summary>
	private void CheckAutoWin()
	{
		// do any end of turn actions first
		var endOfTurnActions = DoAndSkipNextAutomaticActions<IEndOfTurnAbility>();

		// do any start of turn actions after
		var startOfTurnActions = DoAndSkipNextAutomaticActions<IStartOfTurnAbility>();

		// winning conditions evaluated?
		bool victoryAchieved = m_scenario.Objective.ObjectiveCompleted();

		// Always undo the actions, since they are applied onto the game state, we don't want them to continue we just needed to guage the result.
		// Also, we don't want the AI to count these in its decision making.
		AIUtils.UndoLogicalMoves(startOfTurnActions);
		// End-of-turn moves were applied first, so they are undone last, after the start-of-turn
		// moves; this restores the state in reverse order.
		AIUtils.UndoLogicalMoves(endOfTurnActions);

		// Victory is judged on the simulated state but submitted only after the undo, through
		// SubmitAutoWin, which submits the current turn.
		if (victoryAchieved)
		{
			m_campaignMatch.SubmitAutoWin();
		}
	}
	
	protected override void ShowMenu()
	{
		this.HideInteractiveUI();
		
		// The first close action clears m_menuPanel and restores the interactive UI. Button
		// actions are added as further close actions, so they run once the panel has closed.
		this.m_menuPanel = Singleton<UIManager>.Instance.CreateMenuPanel();		
		this.m_menuPanel.AddCloseAction(() =>
		{
			this.m_menuPanel = null;
			this.ShowInteractiveUI();
		});
		
		// Labels a button and sets its sprite. A press queues the given action, if it is not null,
		// as a close action, then closes the panel.
		System.Action<BootyButton, string, string, System.Action> setupButton = (button, name, spriteName, action) =>
		{   
			button.SetPrimaryLabel(name);
			button.SetPrimarySpriteName(spriteName);
			button.RegisterCallback(() =>
			{       
				if ( null != action )
				{
					this.m_menuPanel.AddCloseAction(action);
				}
				
				this.m_menuPanel.Close();
			});
		};
		
		// Panel buttons are reused by slot, so field names do not match their roles: the exit slot
		// opens objectives, help restarts, replay returns to map, surrender opens help.
		setupButton(this.m_menuPanel.ExitButton, OBJECTIVES, "Button_GamesList", () =>
		{
			this.CreateObjectivesPrompt();
		});
		
		// Restart needs confirmation. For custom-deck scenarios a second prompt offers to rebuild
		// the deck on the campaign map instead of reloading the scenario.
		setupButton(this.m_menuPanel.HelpButton, RESTART, "HUD_Undo", () =>
		{
            UI.AlertConfirmCancel(RESTART_PUZZLE, RESTART_PUZZLE_BODY, RESTART, CONTINUE,
                                  (bool choice) =>
                                  {
                if (choice)
                {
                    if (m_scenario.IsCustomDeckScenario())
                    {
                        UI.AlertConfirmCancel(REBUILD_DECK_HEADER, REBUILD_DECK_BODY, REBUILD, CONTINUE, 
                            (bool doRebuild) => 
                            {
                                // Rebuilding stores the scenario id and the current deck config in
                                // Frontend before loading the avatar's campaign map.
                                if (doRebuild)
                                {
                                    // set up backtracking
                                    Frontend.ReturnToMapScenario = CampaignMatchBuiler.GetScenarioId(m_campaignMatch.HumanPlayer.Avatar, m_scenario);
                                    Frontend.RetryDeckConfig = m_campaignMatch.HumanPlayer.Deck.DeckConfig;
                                    SceneLoader.LoadCampaignMap(m_campaignMatch.HumanPlayer.Avatar);
                                }
                                else
                                {
                                    // Marking the scenario reloaded before loading it makes
                                    // CampaignMatch.IsScenarioReloaded true, which lets
                                    // CampaignEventState skip skippable events.
                                    m_scenario.IsReloaded = true;
                                    SceneLoader.LoadScenario(m_scenario);
                                }
                            });
                    }
                    else
                    {
                        m_scenario.IsReloaded = true;
                        SceneLoader.LoadScenario(m_scenario);
                    }
                }
            });
		});
		
		setupButton(this.m_menuPanel.ReplayButton, RETURN_TO_MAP, "Button_Home", () =>
		{
			// Confirm exit
            UI.AlertConfirmCancel(RETURN_TO_MAP, RETURN_TO_MAP_BODY, EXIT, CONTINUE,
                                  (bool choice) =>
                                   {
								       if (choice)
								       {
                                           // Only a confirmed choice leaves; the scenario id is
                                           // stored in Frontend before the map loads.
                                           Frontend.ReturnToMapScenario = CampaignMatchBuiler.GetScenarioId(m_campaignMatch.HumanPlayer.Avatar, m_scenario);
									       SceneLoader.LoadCampaignMap(m_campaignMatch.HumanPlayer.Avatar);
								       }
			                       });
		});
		
		setupButton(this.m_menuPanel.SurrenderButton, HELP, "Button_Help", () =>
		{
			Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help);
		});
	}	

	/// <summary>
	/// Double-tapping an avatar opens the objectives prompt in place of the base handling.
	/// </summary>
	protected override void HandleAvatarDoubleTap(BackendPlayer player)
	{
		this.CreateObjectivesPrompt();
	}
	
	private void CreateObjectivesPrompt()
	{
		// The match builds the prompt from the human avatar, the scenario and player 0's deck
		// config; its play button is then hidden.
		CampaignObjectivesPrompt prompt = m_campaignMatch.CreateObjectivesPrompt();
       
        // disable the play button -- we don't want to initiate a new game now.
        prompt.PlayButton.gameObject.SetActive(false);
	}
}
