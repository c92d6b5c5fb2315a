/*
 * Offline AI match driven by a CampaignScenario. Initialize applies the scenario's tile edits,
 * rebuilds the map, destroys spawners, then sets each team's starting victory points. With no
 * turns recorded, the match opens with the initial event sequence. After that, each AI turn plays
 * the first triggered, incomplete event sequence that has events, or else a plain AI turn; human
 * turns use CampaignHumanTurn. The winner comes from the scenario objective, and the victory or
 * defeat sequence plays before CampaignEndOfGameState is installed.
 */
using UnityEngine;
using System.Linq;

public class CampaignMatch : AIMatch
{
	private const string DestroyAllShipsTitleKey = "title_destroy_enemy_ships_title";

	private CampaignScenario m_scenario;
	
	public CampaignMatch(BackendGameHeader gameHeader, GameDefinition gameDefinition, CampaignScenario scenario) : base(gameHeader, gameDefinition)
	{
		m_scenario = scenario;
	}
	
	public static GameDefinition CreateCampaignMatch(CampaignScenario scenario)
	{
		// Builds the definition from the scenario's map id and a fixed offline game id, passing
		// the scenario as the last argument.
		return new GameDefinition(0, //Match Version We should probably update this for any major version changes.
		                          scenario.Header.MapId,
		                          new GameId("offline_game"),
		                          -1, 
		                          scenario);
	}
	
	public GameTeam HumanPlayer
	{
		get
		{
			// Picks the first team whose header entry has AI type None. Enumerable.First throws if
			// no team matches.
			return Singleton<GameManager>.Instance.Teams.First(team => Header.Players[team.AccountId].AI == BackendPlayer.AIType.None);
		}
	}
	
	public GameTeam AIPlayer
	{
		get
		{
			// The first team whose header entry has any AI type other than None.
			return Singleton<GameManager>.Instance.Teams.First(team => Header.Players[team.AccountId].AI != BackendPlayer.AIType.None);
		}
	}
	
	public override bool EnablePanToStartPositionOnTurnStart 
	{
		get 
		{ 
			// With a scenario, only custom-deck scenarios pan to the start position; the base
			// value is used only when there is no scenario.
			if (m_scenario != null)
			{
				return m_scenario.IsCustomDeckScenario();
			}
			return base.EnablePanToStartPositionOnTurnStart;
		}
	}

	public int AIPlayerIndex
	{
		get
		{
			return Header.GetAccountIndex(AIPlayer.AccountId);
		}
	}
	
	public int HumanPlayerIndex
	{
		get
		{
			return Header.GetAccountIndex(HumanPlayer.AccountId);
		}
	}

	public int HumanPlayerTurnNumber
	{
		get
		{
			// Counts turns for player index 0 plus one, giving the number of the human turn in
			// progress. With two human turns recorded it reads 3.
			return Game.Turns.Count(turn => turn.m_playerIndex == 0) + 1;
		}
	}
	
	public int AITurnNumber
	{
		get
		{
			// Not offset: it reads 0 until the first turn for player index 1 is recorded, and
			// TurnNumber triggers compare against this value.
			return Game.Turns.Count(turn => turn.m_playerIndex == 1);
		}
	}
	
	/// <summary>
	/// The turn limit shown in the human turn label is the objective's one-star turn count.
	/// </summary>
	public int TotalTurnsAllowed
	{
		get
		{
			// NOTE: We used to return the 3 star thoughts for this and create a special prompt that would show the battle totals...but this now exists in a panel review. Either while in game, or from the game list.
			return m_scenario.Objective.TurnsFor1Star;
		}
	}

	/// <summary>
	/// Scoring needs a non-zero m_turnNumber, and the local player's scenario definition must allow
	/// victory points.
	/// </summary>
	public override bool AllowVictoryPointScoring
	{
		get
		{
			// if we're the human player, we can acquire victory points (allowing visitor to main game store to keep going...) do not allow if we're AI player.
			return (0 != m_turnNumber &&
					m_scenario.PlayerDefinitions[Singleton<GameManager>.Instance.PlayerTeamIndex].CanAcquireVictoryPoints);
		}
	}
	
	public CampaignObjectivesPrompt CreateObjectivesPrompt()
	{
		// Always uses player 0's deck config from the scenario.
		return CreateObjectivesPrompt(HumanPlayer.Avatar, m_scenario, m_scenario.PlayerDefinitions[0].m_deckConfig); // campaign -- deck player 0
	}

    public bool IsScenarioReloaded
    {
        get
        {
            // Set by the restart paths in CampaignHumanTurn before the scenario reloads.
            return m_scenario.IsReloaded;
        }
    }

	public bool HideUnusedSceneObjects
	{
		get
		{
			if (m_scenario != null)
			{
				return m_scenario.HideUnusedSceneObjects;
			}
			
			return false;
		}
	}
		
	public static CampaignObjectivesPrompt CreateObjectivesPrompt(AvatarDefinition avatar, CampaignScenario scenario, DeckConfig deckConfig)
	{
		var prompt = UI.CreatePromptAndShow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Campaign_ObjectivesPrompt) as CampaignObjectivesPrompt;
		prompt.Initialize(avatar, scenario);
        
        
       
        bool isaDeck = true;
        // With no deck config, if player 0 uses a fixed card list, a config is built from those
        // item ids and passed to the card view with isaDeck false.
        if (deckConfig == null && scenario.PlayerDefinitions[0].UseDefinedCards)
        {
            deckConfig = DeckConfig.CreateDeckConfigFromItemIds(scenario.PlayerDefinitions[0].Cards);
            isaDeck = false;
        }

        if (deckConfig != null)
        {       
			// Tapping a card queues the card detail from AvatarRapSheet as a close action, then
			// closes the prompt, so the detail opens after the prompt is gone.
			CoroutineKeeper.Instance().StartCoroutine(prompt.Cards.InitializeAsync(true, deckConfig, isaDeck, (cardDefinition) =>
            {
                prompt.AddCloseAction(() =>
                {
                    AvatarRapSheet.OnCardDoubleTap(cardDefinition);
                });
            
                prompt.Close();
            }));
		}
		else
		{
			// With neither a deck config nor defined cards, the card area is hidden.
			prompt.Cards.gameObject.SetActive(false);
		}
		
		return prompt;
	}

	protected override void AttemptToShowTutorialOverlays()
	{
		// do nothing, campaigns will handle their own state.
	}

	public override void Initialize()
	{
		// The winner is cleared so that only DecideWhoWon sets it for this match.
		Header.WinnerId = null;
		// Edit the tiles if needed
		for (int i = 0; i < m_scenario.CampaignTileEdits.Count; i++)
		{
			int tileIndex = m_scenario.CampaignTileEdits [i].TileIndex;
            // Out-of-range tile indices are logged and skipped instead of replacing a tile.
            if (tileIndex >= 0 && tileIndex < Singleton<HexWorld>.Instance.Tiles.Length)
			{
				Singleton<HexWorld>.Instance.ReplaceTile (tileIndex, ResourceDefinitionDB<BaseTile, TileDB>.Instance().DefinitionList[m_scenario.CampaignTileEdits [i].TileType]);
                SpawnTile spawnTile = Singleton<HexWorld>.Instance[tileIndex].GetComponent<SpawnTile>();
                if (null != spawnTile)
                {
                    // A replacement tile that is a spawn tile takes the edit's team index.
                    spawnTile.m_teamIndex = m_scenario.CampaignTileEdits[i].TeamIndex;
                }
			}
			else
			{
                Debug.LogError("Error, bad tile index: " + tileIndex);
			}
		}
        // Generation and post-processing run after all edits, so they see the replaced tiles.
        Singleton<HexWorld>.Instance.GenerateMap();
        Singleton<HexWorld>.Instance.PostProcessMap();
		
		var spawners = Singleton<HexWorld>.Instance.GetComponentsInChildren<Spawner>();
		
		foreach (var spawner in spawners)
		{
			// Deactivated at once because Unity's Destroy takes effect only at the end of the
			// frame, so the spawners stay inactive through base.Initialize.
			spawner.gameObject.SetActive(false);
			
			GameObject.Destroy(spawner.gameObject);
		}
		
        base.Initialize();
		
		//Set VictoryPoints
		for (int i = 0; i < Teams.Length; ++i)
		{
			// Teams and player definitions are matched by index. The displayed value is set equal
			// to the real one.
			Teams[i].VictoryPoints = m_scenario.PlayerDefinitions[i].InitialVictoryPoints;
			Teams[i].VisualVictoryPoints = Teams[i].VictoryPoints;
		}

		Singleton<UIManager>.Instance.GetPlayerInfo(AIPlayerIndex).SetAvatarHighlight(false);
	}

	protected override void StartNextTurn()
	{
		// With no turns recorded, an event state plays the initial sequence using empty turn
		// definitions for the player and the AI, and calls SubmitTurn when it completes.
		if (Game.Turns.Count == 0)
		{
			CurrentGameState = new CampaignEventState(m_scenario.InitialEventSequence, m_scenario, TurnDefinition.CreateEmptyTurn(PlayerTeamIndex, 0), TurnDefinition.CreateEmptyTurn(AIPlayerIndex, 0), SubmitTurn);
		}
		else
		{
			base.StartNextTurn();
		}
	}
	
	protected override void DecideWhoWon()
	{
		// Completion is checked first, so the human wins if both conditions hold. If neither
		// holds, WinnerId is left unchanged.
		if (m_scenario.Objective.ObjectiveCompleted())
		{
			Header.WinnerId = HumanPlayer.AccountId;
		}
		else if (m_scenario.Objective.ObjectiveFailed())
		{
			Header.WinnerId = AIPlayer.AccountId;
		}
	}

	protected override void CreateHumanTurn(TurnDefinition previousTurn, TurnDefinition currentTurn)
	{
        // Debug logging of the sequence count and the AI turn number.
        Debug.Log("Creating human turn...");
        Debug.Log(m_scenario.EventSequences.Count);
        Debug.Log(AITurnNumber);

		BackendPlayer player = Header.GetOrderedPlayers().ElementAtOrDefault(currentTurn.m_playerIndex);
		if (player.AI != BackendPlayer.AIType.None)
		{
			// Sequences with a null trigger are never chosen here, and a completed sequence is
			// never replayed.
			var eventSequence = m_scenario.EventSequences.FirstOrDefault(sequence => 
                sequence.CampaignTrigger != null && sequence.CampaignTrigger.IsTriggered(this) && !sequence.Complete);

			// A triggered sequence with no events falls through to a plain AI turn and is not
			// marked complete, so it stays eligible on later turns.
			if (null != eventSequence && eventSequence.Events.Count > 0)
			{
				CurrentGameState = new CampaignEventState(eventSequence, m_scenario, previousTurn, currentTurn, SubmitTurn);
			}
			else
			{
				var aiState = new AITurnState(m_scenario, previousTurn, currentTurn, SubmitTurn);
				CurrentGameState = aiState;
				// A plain AI turn resets the player's action points to the per-turn allowance
				// before thinking. An event state instead sets LeftoverActionPoints once its
				// sequence ends.
				Singleton<GameManager>.Instance.PlayerTeam.m_actionPoints = m_scenario.PlayerDefinitions[Singleton<GameManager>.Instance.PlayerTeamIndex].ActionPointsPerTurn;
				aiState.BeginThinking();
			}
		}
		else
		{
			CurrentGameState = new CampaignHumanTurn(this, m_scenario, previousTurn, currentTurn, GetMidTurnReplayAction(), null);
		}
	}
	
	protected override DeckInstance CreateDeck(int playerIndex)
	{
		//Ensure deterministic shuffling
		BackendPlayer player = Header.GetOrderedPlayers().ElementAtOrDefault(playerIndex);
		// The seed is set before the deck is built so that shuffling can be reproduced.
		player.Seed = BackendGameHeader.GetSeed();

        // Deck source priority: the fixed card list first, then the deck config shuffled with the
        // player's seed, then the base deck.
        if (m_scenario.PlayerDefinitions[playerIndex].UseDefinedCards)
        {
            return new DeckInstance(m_scenario.PlayerDefinitions[playerIndex].Cards);
        }
        if (m_scenario.PlayerDefinitions[playerIndex].m_deckConfig != null)
        {
            return new DeckInstance(m_scenario.PlayerDefinitions[playerIndex].m_deckConfig, player.ShuffleVersion, player.Seed);
        }
        else
        {
        	return base.CreateDeck(playerIndex);
        }
	}

	/// <summary>
	/// Left empty: campaign matches perform no initial spawns.
	/// </summary>
	protected override void PerformInitialSpawns(StaticSpawner[] staticSpawners, DynamicSpawner[] dynamicSpawners)
	{
	}

	protected override bool ShouldAskPlayerToVisitStore()
	{
		// Campaign Mode shouldn't be asking to visit store, this is handled in campaigns.
		return false;
	}
	
	public override void SaveGameIfApplicable()
	{
		// no auto-save for campaigns
		return;
	}

	public void SubmitAutoWin()
	{
		// Submits the current turn through the same callback that is handed to turn states.
		SubmitTurn();
	}

	protected override void CreateEndOfGameState()
	{
		//Function call to execute after the state...does a change of states...re explanation at OnCurrentTurnComplete declaration
		System.Action afterState = () => CurrentGameState = new CampaignEndOfGameState(this, m_scenario);
		
		// Only a winner equal to the human account plays the victory sequence; any other winner
		// plays the defeat sequence.
		CampaignEventSequence eventSequenceToPlay = (AlphanumericIdentifier)Header.WinnerId == (AlphanumericIdentifier)HumanPlayer.AccountId ?
															m_scenario.VictoryEventSequence : 
															m_scenario.DefeatEventSequence;
		
		// A sequence with events plays in an event state with no completion callback, and
		// OnCurrentTurnComplete installs the end-of-game state afterwards. An empty sequence
		// installs it at once.
		if ( eventSequenceToPlay.Events.Count > 0 )
		{
			TurnDefinition previousTurn = GetPreviousTurn(PlayerTeamIndex);
			TurnDefinition currentTurn = TurnDefinition.CreateEmptyTurn(PlayerTeamIndex, 0);

			CurrentGameState = new CampaignEventState(eventSequenceToPlay, m_scenario, previousTurn, currentTurn, null);

			OnCurrentTurnComplete = afterState;
		}
		else
		{
			afterState();
		}

		// Both avatar highlights are turned off for the end of the game.
		Singleton<UIManager>.Instance.GetPlayerInfo(AIPlayerIndex).SetAvatarHighlight(false);
		Singleton<UIManager>.Instance.GetPlayerInfo(HumanPlayerIndex).SetAvatarHighlight(false);
	}
	
	protected override void OnGameStateChanged(GameState oldState, GameState newState)
	{
		base.OnGameStateChanged(oldState, newState);	
		
		// The player info panels refresh on every state change.
		UpdatePlayerInfoUI();
	}
	
	public void UpdatePlayerInfoUI()
	{
		// Each team either shows the score to win, when the required points are above 0 and its
		// definition can acquire points, or hides the score. For the human, a ships-left label
		// also appears when ships remain.
		var victoryPointsRequired = m_scenario.Objective.GetRequiredVictoryPoints();
		
		for (int i = 0; i < Teams.Length; i++)
		{
			PlayerInfo playerInfo = Singleton<UIManager>.Instance.GetPlayerInfo(i);
			
			var isHumanPlayer = Header.Players[Teams[i].AccountId].AI == BackendPlayer.AIType.None;
			
			string playerName = isHumanPlayer ? LocalizationManager.Instance.GetString(HumanPlayer.Avatar.DisplayName) : 
													LocalizationManager.Instance.GetString(AIPlayer.Avatar.DisplayName);

			playerInfo.SetPlayerDisplayName(playerName);

			if (victoryPointsRequired > 0 && m_scenario.PlayerDefinitions[i].CanAcquireVictoryPoints)
			{
				playerInfo.SetPlayerDisplayScoreToWin(victoryPointsRequired);
			}
			else
			{
				playerInfo.HideScoreDisplay();
				
				if (isHumanPlayer)
				{
					var shipsToDestroy = m_scenario.Objective.GetNumShipsLeftToDestroy();
					if ( shipsToDestroy > 0)
					{
						// Example: with 3 ships left, the label is the localized title, a space,
						// then "3".
						string objectiveLabel = LocalizationManager.Instance.GetString(DestroyAllShipsTitleKey)+" "+shipsToDestroy.ToString();
						playerInfo.SetObjectiveLabel(objectiveLabel);
					}
				}
			}
			
			// The hide flag is read from the AI player's definition, via AIPlayerIndex, whatever
			// the loop index.
			if (!isHumanPlayer && 
				m_scenario.PlayerDefinitions[AIPlayerIndex].HidePlayerAvatar)
			{
				playerInfo.HideAvatar();
			}			
		}
	}
}
