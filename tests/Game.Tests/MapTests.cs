using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The program on a device, in this process: started as a new process would be, against the game-server stand-in
/// (in this process, on a free port), and played through the host's commands.
/// </summary>
static class Play
{
	static GameServer.Server s_server;
	static int s_port;

	public static GameManager Match
	{
		get { return Singleton<GameManager>.Instance; }
	}

	public static Panel Current
	{
		get { return Singleton<AobPanelManager>.Instance != null ? Singleton<AobPanelManager>.Instance.CurrentPanel : null; }
	}

	/// <summary>
	/// Starts the program on the device's data folder (a new device unless kept) as a new process does: the game's
	/// statics as before a start (no settings file read, no content, no session, no device id), the device's name
	/// lookup pointing the settings host at the stand-in on the port (none: offline), then the launch scene.
	/// </summary>
	public static void Start(string device, int port, bool keep = false)
	{
		if (s_server != null && port != s_port)
		{
			// The stand-in of Boot goes, and with it the connections the device kept open to it.
			s_server.Stop();
			s_server = null;
		}
		string data = Path.Combine(Path.GetTempPath(), "devices-" + Environment.ProcessId, device);
		if (!keep && Directory.Exists(data))
		{
			Directory.Delete(data, true);
		}
		EngineHost.Reset();
		EngineHost.Initialize(data);
		GameSession.AssetBundles = new AssetBundleManager();
		Set(typeof(AssetBundleLoader), "s_downloadTickets", 0);
		Set(typeof(AssetBundleLoader), "s_downloadsServed", 0);
		Set(typeof(ContentLoaderManager), "g_instance", Activator.CreateInstance(typeof(ContentLoaderManager), true));
		Set(typeof(OnlineDefines), "m_Initialized", false);
		Set(typeof(OnlineDefines), "m_downloadActive", false);
		Set(typeof(Util), "m_deviceId", null);
		Set(typeof(GameSession), "forceOfflineAtNextConnectionAttempt", false);
		GameSession.SetSessionState(GameSession.SessionState.OK, BackendError.None);
		GameSession.Invalidate();
		PlayerGameSettingsManager.Reload();
		if (port != 0)
		{
			EngineHost.MapHostName("defines.example", "127.0.0.1:" + port);
			EngineHost.TrustCertificate(GameServer.Server.Certificate);
		}
		Scenes.Boot(data);
	}

	static void Set(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	/// <summary>
	/// Starts the device online: on its first start the download, and for a new account its name (if given); then home.
	/// </summary>
	public static void Online(string device, int port, bool keep = false, string name = null)
	{
		Start(device, port, keep);
		Func<bool> home = () => Current is HomePanel && UI.GetSplashScreen() == null && !ModalPrompt.AreThereCurrentlyOpenModalPrompts();
		Assert.True(Until(() => Commands.Run("click DownloadingPromptPrefab(Clone)/OK") != "" && (home() || Current is PlayerCreatedNickPanel)));
		if (Current is PlayerCreatedNickPanel)
		{
			EngineHost.Step();
			if (name != null)
			{
				Commands.Run("type PlayerCreatedNick(Clone)/Name " + new string('\b', 30) + name);
			}
			Click("PlayerCreatedNick(Clone)/OK");
		}
		Assert.True(Until(() => GameSession.IsConnectedToLiveBackend() && home()), Commands.Run("screen"));
		Run("wait 1");
		Assert.True(home());
	}

	/// <summary>
	/// Starts the device online against this process's stand-in, on the home screen with the content loaded; entered
	/// says whether the player has been through the tutorial (its overlays and the store offer too).
	/// </summary>
	public static void Boot(string device, bool keep = false, bool entered = true)
	{
		if (s_server == null)
		{
			s_port = Device.FreePort();
			s_server = new GameServer.Server();
			s_server.Start(s_port, null);
		}
		Online(device, s_port, keep);
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.EnteredTutorial, entered);
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.AskedToVisitStore, entered);
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.FinishedTutorial, entered);
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.ShownDeckConfigTutorialOverlay, entered);
		Run("wait 1");
	}

	/// <summary>
	/// Runs the commands and returns what the last one printed.
	/// </summary>
	public static string Run(params string[] commands)
	{
		string output = "";
		foreach (string command in commands)
		{
			output = Commands.Run(command);
		}
		return output;
	}

	/// <summary>
	/// Taps each object once it is on screen.
	/// </summary>
	public static void Click(params string[] paths)
	{
		foreach (string path in paths)
		{
			Assert.True(Until(() => Commands.Run("click " + path) == "" || Step()), "no " + path);
		}
	}

	static bool Step()
	{
		EngineHost.Step();
		return false;
	}

	public static bool Until(Func<bool> condition, int seconds = 60)
	{
		return EngineHost.RunUntil(condition, seconds * 30);
	}

	/// <summary>
	/// Waits for the current player's turn to be playable.
	/// </summary>
	public static void AwaitTurn()
	{
		Assert.True(Until(() => Match != null && Match.Mode != null && Match.Mode.CurrentGameState is HumanTurn && !Match.Mode.CurrentGameState.PerformingActions() && !Singleton<UIManager>.Instance.CardDockUI.IsStillDealing()));
	}

	/// <summary>
	/// Ends the turn as a player does: end turn, confirm, and hand the device over.
	/// </summary>
	public static void EndTurn()
	{
		Click("SubmitTurn", "Confirm");
		Assert.True(Until(() => Match.Mode.GameIsFinished || Match.Mode.CurrentGameState is PassAndPlayEndOfTurnState));
		if (!Match.Mode.GameIsFinished)
		{
			Click("PassAndPlayEndOfTurn(Clone)");
			AwaitTurn();
		}
	}

	/// <summary>
	/// A touch on the tile, and the time its action takes.
	/// </summary>
	public static void Tap(BaseTile tile)
	{
		int width = Singleton<HexWorld>.Instance.MapWidth;
		Run("tap " + tile.Index % width + " " + tile.Index / width, "wait 3");
	}

	/// <summary>
	/// Taps the ship, moves it toward the enemy ship unless that is in range, and fires at it.
	/// </summary>
	public static void Charge(BaseEntity ship, BaseEntity enemy)
	{
		HexWorld world = Singleton<HexWorld>.Instance;
		Match.Selected = null;
		Tap(ship.Tile);
		Unit unit = ship.GetComponent<Unit>();
		if (!unit.CanPerformAbilityOnTile(enemy.Tile) && world.Tiles.Any(unit.CanPerformAbilityOnTile))
		{
			Tap(world.Tiles.Where(unit.CanPerformAbilityOnTile).OrderBy(tile => world.HexDistance(tile, enemy.Tile)).First());
			Match.Selected = unit;
		}
		Tap(enemy.Tile);
	}

	/// <summary>
	/// A turn against the enemy team: a ship card onto the harbor, the damage cards at the enemy's first ship,
	/// and each ship charging it.
	/// </summary>
	public static void Fight(GameTeam team, GameTeam enemy)
	{
		Run("click " + ShipCard(), "tap 1 3", "wait 2");
		foreach (Card card in Singleton<UIManager>.Instance.CardDockUI.GetComponentsInChildren<Card>().Where(card => card.GetComponent<BombCard>() != null || card.GetComponent<RollingThunderCard>() != null))
		{
			if (enemy.Ships.Count > 0)
			{
				Run("click " + card.name);
				Tap(enemy.Ships[0].GetComponent<BaseEntity>().Tile);
			}
		}
		foreach (GameObject ship in team.Ships.ToArray())
		{
			if (enemy.Ships.Count > 0)
			{
				Charge(ship.GetComponent<BaseEntity>(), enemy.Ships[0].GetComponent<BaseEntity>());
			}
		}
	}

	/// <summary>
	/// A ship card of the hand.
	/// </summary>
	public static string ShipCard()
	{
		return Singleton<UIManager>.Instance.CardDockUI.GetComponentsInChildren<SpawnShip>().Select(card => card.name).FirstOrDefault();
	}

	/// <summary>
	/// A pass-and-play game started from the new game panels, after the given taps on the first (such as a seat's
	/// captain), on the first map offered.
	/// </summary>
	public static void NewPassAndPlay(params string[] choices)
	{
		Click("Multiplayer", "PassAndPlay");
		Click(choices);
		Click("Games_Skirmish(Clone)/Next", "Node1/MapListItem(Clone)", "Play");
		AwaitTurn();
	}
}

// The jobs of the map scenes, each from the home screen as the program joins them.
public class MapTests
{
	[Fact]
	public void PassAndPlayIsSavedEachTurnResumedAfterRestartAndReplayedWhenFinished()
	{
		Play.Boot("pass-and-play");
		// Bloody Mary chosen for the second seat brings her own deck, not the one customised for its former captain.
		AvatarDefinition biggs = AvatarDefinitionDB.Instance().FindById(new ItemId("avatar.captain_biggs"));
		DeckConfig deck = DeckConfig.BuildDefaultDeckConfig(biggs);
		deck.Type = DeckConfig.ConfigType.Customized;
		deck.SelectedCards.Single(card => card.ItemID == "card.keelhauler").NumEquipped = 4;
		bool stored = false;
		GameSession.UpdateDeckConfig(biggs, deck, response => stored = response.ProfileUpdated);
		Assert.True(Play.Until(() => stored));
		Play.Boot("pass-and-play", keep: true);
		Play.NewPassAndPlay("Captain2", "Bloody Mary", "AvatarRapSheetVisual(Clone)/Next");
		Assert.Equal(5, Play.Match.Teams[1].Deck.DeckConfig.SelectedCards.Single(card => card.ItemID == "card.keelhauler").NumEquipped);
		string save = GameSession.GetPassAndPlaySavePath();
		// The turn's ships show their tile highlights.
		var highlights = typeof(Unit).GetField("m_unitHighlights", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.Contains(Play.Match.Teams[0].Ships, ship => ((GameObject[])highlights.GetValue(ship.GetComponent<Unit>())).Any(highlight => highlight.activeSelf));
		// A move undone in the frame it is made is taken back.
		Play.Run("tap 2 3", "tap 3 4", "click Undo", "wait 2");
		Assert.Contains("D1Ship_Cutter at (2,3)", Play.Run("screen"));
		Play.Run("click " + Play.ShipCard(), "tap 1 3", "wait 2", "tap 1 2", "tap 3 2", "wait 2", "tap 2 3", "tap 3 4", "wait 2");
		Assert.Contains("team 0 ships: D1Ship_Sloop at (3,2) health 2/2, D1Ship_Cutter at (3,4) health 3/3, D1Ship_ManOWar at (1,4) health 5/5, D1Ship_", Play.Run("screen"));
		Assert.Contains(" at (1,3)", Play.Run("screen"));
		Play.EndTurn();
		Assert.Equal(2, Play.Match.Teams[0].VictoryPoints);
		Assert.Equal(1, Play.Match.PlayerTeamIndex);
		DateTime saved = File.GetLastWriteTimeUtc(save);
		Play.Run("tap 10 2", "tap 8 2", "wait 2", "tap 9 3", "tap 8 4", "wait 2");
		Play.EndTurn();
		Assert.True(File.GetLastWriteTimeUtc(save) > saved);

		Play.Boot("pass-and-play", keep: true);
		Play.Click("Multiplayer", "Play");
		// The start replay shows the last turn as Player2's, with the points it ended on.
		Assert.True(Play.Until(() => Play.Match != null && Play.Match.Mode != null && Play.Match.Mode.CurrentGameState is ReplayTurn));
		Assert.Contains("turn of Player2 (team 1)" + Environment.NewLine + "  action points 4,", Play.Run("screen"));
		Play.AwaitTurn();
		Assert.Equal(0, Play.Match.PlayerTeamIndex);
		Assert.Contains("D1Ship_Sloop at (8,2) health 2/2", Play.Run("screen"));
		Play.Run("tap 3 2", "tap 6 2", "wait 2", "tap 8 2", "wait 3");
		Assert.Contains("D1Ship_Sloop at (8,2) health 1/2", Play.Run("screen"));
		while (!Play.Match.Mode.GameIsFinished)
		{
			Play.EndTurn();
		}
		Assert.True(Play.Until(() => Singleton<AobPanelManager>.Instance.CurrentPanel is VictoryScreen));
		Assert.Contains("result: Player2 (team 1) won", Play.Run("screen"));

		Play.Boot("pass-and-play", keep: true);
		Play.Click("Multiplayer", "001 - Game", "001 - Replay");
		Assert.True(Play.Until(() => Play.Match != null && Play.Match.Mode is ReplayMatch));
		// Each replayed turn spends from the points it began with.
		int lowest = 0;
		Assert.True(Play.Until(() => { lowest = Math.Min(lowest, Play.Match.CurrentActionPoints); return Singleton<AobPanelManager>.Instance.CurrentPanel is VictoryScreen; }, 300));
		Assert.Equal(0, lowest);
		Assert.Contains("D1Ship_Sloop at (8,2) health 1/2", Play.Run("screen"));
	}

	[Fact]
	public void DeckIsBuiltByDragAndDropCheckedByItsRulesAndPlayed()
	{
		Play.Boot("deck");
		Play.Run("click SinglePlayer", "wait 1", "click Avatars_Select(Clone)/Next", "wait 1", "click Campaign_MapPanel(Clone)/Next", "wait 1");
		Play.Click("Top Right Button", "Scratch", "Cards_Config(Clone)/Next");
		Assert.Contains("\"You must equip 5 different ship cards!\"", Play.Run("screen"));
		Play.Run("wait 1");
		Play.Click("AlertPrompt(Clone)/OK", "Top Right Button", "Undo");
		Play.Run("drag InPlay/DragDropItemDeck0000 Cards/Grid", "drag InPlay/DragDropItemDeck0001 Cards/Grid", "drag Cards/Grid/DragDropCarouselDeck0000 InPlay");
		string deck = Play.Run("screen");
		Assert.Contains("InPlay/DragDropItemDeck0000 card.zephyr x5", deck);
		Assert.Contains("InPlay/DragDropItemDeck0001 card.keelhauler x4", deck);
		Assert.Contains("Grid/DragDropCarouselDeck0000 card.keelhauler x1", deck);
		Play.Click("Cards_Config(Clone)/Next");
		Play.Run("wait 1");
		Play.Click("Cards_Config(Clone)/Next");
		Play.AwaitTurn();
		var scenario = (CampaignScenario)typeof(CampaignMatch).GetField("m_scenario", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Play.Match.Mode);
		Assert.Equal(DeckConfig.ConfigType.Customized, scenario.PlayerDefinitions[0].m_deckConfig.Type);
		Assert.Equal(4, scenario.PlayerDefinitions[0].m_deckConfig.SelectedCards.Single(card => card.ItemID == "card.keelhauler").NumEquipped);
	}

	[Fact]
	public void ShortAITestPlaysAIAgainstAIToAWinnerAndWritesItsReport()
	{
		Play.Boot("ai-test");
		AITestMode.InitializeShortAITest();
		string reports = Path.Combine(Application.temporaryCachePath, "AITest");
		Assert.True(Play.Until(() => Directory.Exists(reports) && Directory.GetFiles(reports).Any(), 1200));
		string report = File.ReadAllText(Directory.GetFiles(reports).Single());
		Assert.Contains("1: Map30, Easy (avatar.captain_biggs) vs Easy (avatar.captain_biggs)", report);
		Assert.Matches("Winner: P[12]\\. Score: (1[2-9] - \\d+|\\d+ - 1[2-9])", report);
	}
}
