/*
 * Checks core match rules on a match assembled entirely in code, then checks content rules on the
 * real map through the host's commands. In MatchTests, the constructor resets and reinitialises
 * the engine host and registers one avatar and one faction. It then lays out the board tiles,
 * makes a RulesMatch the GameManager's Mode and initialises it. Each test then queues action
 * bundles through a fresh AITurnState and reads the results back from the team, the GameManager or
 * the header. MapRulesTests instead boots the host, launches a pass-and-play game on map 30 and
 * drives it with Play.Run taps, using Hold to put a deck card in hand as the selection.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules a match rests on, on a full 12 x 7 board built in code: a pass-and-play match between
// two captains whose decks hold no cards. Turns are played through an AI turn state, which needs no
// HUD; the HUD and the game's content are not part of these tests.
public class MatchTests
{
	/// <summary>
	/// Turns never advance by themselves, so the tests decide when a winner is checked:
	/// StartNextTurn and the tutorial overlays do nothing, and EndTurn only runs DecideWhoWon.
	/// </summary>
	private class RulesMatch : PassAndPlayMatch
	{
		public RulesMatch(BackendGameHeader header) : base(header, GameDefinition.Create(header)) {}
		/// <summary>
		/// Every player gets an empty deck, matching the faction below that has no cards.
		/// </summary>
		protected override DeckInstance CreateDeck(int playerIndex) { return new DeckInstance(new string[0]); }
		protected override void StartNextTurn() {}
		protected override void AttemptToShowTutorialOverlays() {}
		public void EndTurn() { DecideWhoWon(); }
	}

	private readonly RulesMatch m_match;

	public MatchTests()
	{
		// The data directory is named after the process id, so separate test processes do not
		// share the host's files.
		string data = Path.Combine(Path.GetTempPath(), "match-tests-" + System.Environment.ProcessId);
		// Resetting first matters because xUnit builds a new instance for each test; without it,
		// one test's engine state would carry into the next.
		EngineHost.Reset();
		EngineHost.Initialize(data);

		var avatar = new GameObject("avatar").AddComponent<AvatarDefinition>();
		avatar.ItemId = "avatar.captain_biggs";
		// The avatar is merged under this ItemId, and the faction below under its own, so the
		// match setup can look both up by id.
		ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().Merge(new[] { avatar });
		var faction = new GameObject("faction").AddComponent<FactionDefinition>();
		faction.ItemId = "faction.freebooters";
		faction.SpawnableUnits = new GameObject[0];
		faction.CardDefinitions = new CardDefinition[0];
		ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().Merge(new[] { faction });

		var world = new GameObject("Map").AddComponent<HexWorld>();
		var tiles = new GameObject("Tiles");
		tiles.transform.parent = world.transform;
		// 12 columns by 7 rows gives 84 tiles, each parented under Tiles and placed at the world
		// point of its map coordinate.
		for (int x = 0; x < 12; x++)
		{
			for (int y = 0; y < 7; y++)
			{
				var tile = new GameObject("Tile").AddComponent<BaseTile>();
				tile.transform.parent = tiles.transform;
				tile.transform.position = world.PointFromMapCoord(x, y);
			}
		}
		// Both passes run only after every tile exists, generation first and post-processing
		// second.
		world.GenerateMap();
		world.PostProcessMap();

		var manager = new GameObject("GameManager").AddComponent<GameManager>();
		m_match = new RulesMatch(BackendGameHeader.CreateOfflineHeader(new MapId(1)));
		// Setting Mode through reflection makes Singleton<GameManager>.Instance report this match,
		// which the tests read (for example CurrentActionPoints), and it has to happen before
		// Initialize.
		typeof(GameManager).GetProperty("Mode").SetValue(manager, m_match);
		m_match.Initialize();
	}

	private AITurnState StartTurn(int playerIndex)
	{
		return new AITurnState(null, TurnDefinition.CreateEmptyTurn(playerIndex, 0), TurnDefinition.CreateEmptyTurn(playerIndex, 0), null);
	}

	[Fact]
	public void ActionPointsAreSpentAndOnlyThreeCarryOver()
	{
		GameTeam team = m_match.Teams[0];
		// The team starts the turn with the full per-turn allowance, which the asserts below show
		// is 6.
		team.m_actionPoints = PlayerTurn.ActionPointsPerTurn;
		AITurnState turn = StartTurn(0);

		// Spending 1 of the 6 points leaves 5.
		var bundle = new GameActionBundle(new GameActionUseActionPoints(1));
		turn.QueueAction(bundle);
		Assert.Equal(5, Singleton<GameManager>.Instance.CurrentActionPoints);
		// The next turn gets 6 again plus what is carried: at most 3 of the 5 left.
		Assert.Equal(3, turn.CreateDefinition().PointsToCarryOver);

		// Undoing the bundle gives the spent point back, restoring the team to 6.
		bundle.Undo();
		Assert.Equal(6, team.m_actionPoints);
	}

	[Fact]
	public void VictoryPointsEndTheGameWithTheRightWinner()
	{
		AITurnState turn = StartTurn(1);
		// Player 1 is given one point short of PointsToWin, so DecideWhoWon must not end the game
		// yet; the single point after it reaches PointsToWin exactly.
		turn.QueueAction(new GameActionBundle(new GameActionVictoryPoint(1, 0, m_match.Game.PointsToWin - 1, -1)));
		m_match.EndTurn();
		Assert.False(m_match.GameIsFinished);

		turn.QueueAction(new GameActionBundle(new GameActionVictoryPoint(1, 0, 1, -1)));
		m_match.EndTurn();
		Assert.True(m_match.GameIsFinished);
		// The winner is recorded both as the match's Victor and as the header's WinnerId.
		Assert.Same(m_match.Teams[1], m_match.Victor);
		Assert.True(m_match.Header.WinnerId == m_match.Teams[1].AccountId);
	}

	[Fact]
	public void DeckNeedsFiveShipTypesAndTwentyShipCards()
	{
		// Four ship types at 4 copies each make 16 cards, which fails. A fifth type at 3 copies
		// makes 19, which fails on the count of 20. Raising that type to 4 makes 20, which passes.
		var ships = new[] { "a", "b", "c", "d" }.Select(id => new DeckConfig.CardConfig(new ItemId(id), 4)).ToList();
		string error;
		Assert.False(DeckConfig.ValidateShips(ships, out error));
		ships.Add(new DeckConfig.CardConfig(new ItemId("e"), 3));
		Assert.False(DeckConfig.ValidateShips(ships, out error));
		Assert.Contains("at least 20", error);
		ships[4].NumEquipped = 4;
		Assert.True(DeckConfig.ValidateShips(ships, out error));
	}

	[Fact]
	public void PlayersAlternateAfterTheOpeningTurn()
	{
		BackendGameHeader header = m_match.Header;
		// For turn numbers 0 to 5 the expected players are 0, 0, 1, 0, 1, 0: player 0 takes both
		// opening turns, then (turn - 1) % 2 alternates.
		for (int turnNumber = 0; turnNumber < 6; turnNumber++)
		{
			// TurnNumber is set on the header so that IsAccountTurnActive is judged for this turn.
			header.TurnNumber = turnNumber;
			int player = GameMode.CurrentPlayerIndexFromTurnNumber(turnNumber, 2);
			Assert.Equal(turnNumber < 2 ? 0 : (turnNumber - 1) % 2, player);
			Assert.True(header.IsAccountTurnActive(header.PlayerOrder[player]));
		}
	}
}

// The rules on the game's content: the map builder's board with the deck's ships and cards, in a
// pass-and-play match played through the host's taps.
public class MapRulesTests
{
	public MapRulesTests()
	{
		Play.Boot("rules");
		BackendGameHeader header = BackendGameHeader.CreateOfflineHeader(new MapId(30));
		SceneLoader.LaunchGame(new GameDataBundle(GameDefinition.Create(header), header, GameModeEnum.PassAndPlay));
		Play.AwaitTurn();
	}

	private static BaseTile Tile(int x, int y)
	{
		return Singleton<HexWorld>.Instance.GetTileNode(x, y);
	}

	/// <summary>
	/// A card of the deck, taken up as from the hand.
	/// </summary>
	private static Card Hold(string itemId)
	{
		// The card is built from the default deck's definition and its prefab is instantiated.
		// Selecting it makes the next tap act with this card.
		var instance = new CardInstance(ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().DefaultDeck.GetCardDefinitionFromId(new ItemId(itemId)));
		instance.m_card = (GameObject)Object.Instantiate(instance.m_prefab);
		Card card = instance.m_card.GetComponent<Card>();
		card.m_base.IndexWithinShuffledDeck = instance.SequentialId;
		Play.Match.Selected = card;
		return card;
	}

	[Fact]
	public void ShipsMoveWithinTheirRangeButNotOntoShipsOrLand()
	{
		// Tapping the cutter's tile selects it. (1,2) holds a sloop, according to the ship list in
		// the next test.
		Play.Run("tap 2 3");
		var cutter = (Unit)Play.Match.Selected;
		Assert.True(cutter.CanPerformAbilityOnTile(Tile(5, 3)));
		Assert.True(cutter.CanPerformAbilityOnTile(Tile(1, 3)));
		Assert.False(cutter.CanPerformAbilityOnTile(Tile(6, 3)));
		Assert.False(cutter.CanPerformAbilityOnTile(Tile(1, 2)));
		Assert.False(cutter.CanPerformAbilityOnTile(Tile(3, 5)));
		Play.Run("tap 5 3", "wait 2");
		// After the move, the cutter blocks its new tile and its old tile is free.
		Assert.Same(cutter.m_base, Tile(5, 3).StaticBlocker);
		Assert.Null(Tile(2, 3).StaticBlocker);
	}

	[Fact]
	public void ShipCardsSpawnOnTheOwnHarborAndUpgradeTilesRaiseTheStatsOfShipsEnteringThem()
	{
		Card zephyr = Hold("card.zephyr");
		Assert.False(zephyr.CanPerformAbilityOnTile(Tile(10, 3)));
		Assert.False(zephyr.CanPerformAbilityOnTile(Tile(2, 2)));
		// The sloop spawned by Zephyr appears last in team 0's list, at (1,3).
		Play.Run("tap 1 3", "wait 2");
		Assert.Contains("team 0 ships: D1Ship_Sloop at (1,2) health 2/2, D1Ship_Cutter at (2,3) health 3/3, D1Ship_ManOWar at (1,4) health 5/5, D1Ship_Sloop at (1,3)", Play.Run("screen"));

		BaseEntity sloop = Tile(1, 2).StaticBlocker, cutter = Tile(2, 3).StaticBlocker;
		// Both stats are read before the moves so that the +1 from each upgrade tile can be
		// checked: the sloop goes to (4,2) and the cutter to (4,4).
		int damage = sloop.GetStatTotal(BaseObject.Category.Damage), movement = cutter.GetStatTotal(BaseObject.Category.Movement);
		Play.Run("tap 1 2", "tap 4 2", "wait 2", "tap 2 3", "tap 4 4", "wait 2");
		Assert.Equal(damage + 1, sloop.GetStatTotal(BaseObject.Category.Damage));
		Assert.Equal(movement + 1, cutter.GetStatTotal(BaseObject.Category.Movement));
	}

	[Fact]
	public void EffectCardsSinkChainAndPushAsTheirRulesSay()
	{
		// The ships are captured now because the pushes below move them off these tiles.
		BaseEntity cutter = Tile(9, 3).StaticBlocker, manOWar = Tile(10, 4).StaticBlocker;
		Hold("card.powder_keg");
		// The keg sinks the ship on (10,2), leaving team 1 with two ships.
		Play.Run("tap 10 2", "wait 3");
		Assert.Null(Tile(10, 2).StaticBlocker);
		Assert.Equal(2, Play.Match.Teams[1].Ships.Count);

		Hold("card.bouncin_bonnie");
		Play.Run("tap 9 3", "wait 4");
		Assert.True(cutter.GetComponent<HealthFacet>().Health < 3);
		Assert.True(manOWar.GetComponent<HealthFacet>().Health < 5);

		Hold("card.facebreaker");
		Play.Run("tap 9 2", "wait 4");
		// Facebreaker pushes the cutter more than one hex away from (9,2).
		Assert.True(Singleton<HexWorld>.Instance.HexDistance(Tile(9, 2), cutter.Tile) > 1);

		Hold("card.royal_flush");
		// Royal Flush leaves the man-o'-war on a victory point tile and uses up all of the action
		// points.
		Play.Run("tap 10 4", "wait 4");
		Assert.NotNull(manOWar.Tile.GetComponent<VictoryPointTile>());
		Assert.Equal(0, Play.Match.CurrentActionPoints);
	}
}
