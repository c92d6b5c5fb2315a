using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The program on a device: booted offline, handed the content bundles zipped from CloudAssets as the game
/// server serves them, and played through the host's commands.
/// </summary>
static class Play
{
	public static GameManager Match
	{
		get { return Singleton<GameManager>.Instance; }
	}

	/// <summary>
	/// Starts the program on the device's data folder (a new device unless kept), on the home screen with the
	/// content loaded; entered says whether the player has been through the tutorial (its overlays and the store
	/// offer too).
	/// </summary>
	public static void Boot(string device, bool keep = false, bool entered = true)
	{
		string data = Path.Combine(Path.GetTempPath(), "map-tests-" + Environment.ProcessId, device);
		if (!keep && Directory.Exists(data))
		{
			Directory.Delete(data, true);
		}
		EngineHost.Reset();
		EngineHost.Initialize(data);
		FrontendJobsTests.NewProcess();
		PlayerGameSettingsManager.Reload();
		Scenes.Boot(data);
		LoadContent();
		Assert.True(Until(() => Singleton<AobPanelManager>.Instance != null && Singleton<AobPanelManager>.Instance.CurrentPanel is HomePanel && UI.GetSplashScreen() == null));
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.EnteredTutorial, entered);
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.AskedToVisitStore, entered);
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.FinishedTutorial, entered);
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.ShownDeckConfigTutorialOverlay, entered);
		Run("wait 1");
	}

	/// <summary>
	/// The bundles in the order of the source list, loaded as the asset bundle manager does once downloaded,
	/// before the player logs in.
	/// </summary>
	static void LoadContent()
	{
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "002_ActionCreators/CloudAssets")))
		{
			root = Path.GetDirectoryName(root);
		}
		root = Path.Combine(root, "002_ActionCreators/CloudAssets");
		var bundles = new List<LoadedAssetBundle>();
		var sources = (IList<object>)JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(root, "CloudAssetBundleManifest.json")))["asset_bundles"];
		foreach (Dictionary<string, object> source in sources)
		{
			var definition = new AssetBundleDefinition { m_name = (string)source["name"], m_contentType = (AssetBundleDefinition.ContentType)Enum.Parse(typeof(AssetBundleDefinition.ContentType), (string)source["content_type"]) };
			var zip = new MemoryStream();
			using (var stream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(zip) { IsStreamOwner = false })
			{
				string folder = Path.Combine(root, definition.m_name);
				foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f))
				{
					stream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetRelativePath(folder, file).Replace('\\', '/')));
					byte[] bytes = File.ReadAllBytes(file);
					stream.Write(bytes, 0, bytes.Length);
				}
			}
			AssetBundle bundle = AssetBundle.CreateFromMemoryImmediate(zip.ToArray());
			bundles.Add(new LoadedAssetBundle(definition, bundle, bundle.LoadAll()));
		}
		ResourceDefinitionDB<BaseTile, TileDB>.Unload();
		typeof(AssetBundleManager).GetMethod("InitializeLoadedAssetBundles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameSession.AssetBundles, new object[] { bundles });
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
	/// A pass-and-play game started from the new game panels, on the first map offered.
	/// </summary>
	public static void NewPassAndPlay()
	{
		Click("Multiplayer", "PassAndPlay", "Games_Skirmish(Clone)/Next", "Node1/MapListItem(Clone)", "Play");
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
		Play.NewPassAndPlay();
		string save = GameSession.GetPassAndPlaySavePath();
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
		Assert.True(Play.Until(() => Singleton<AobPanelManager>.Instance.CurrentPanel is VictoryScreen, 300));
		Assert.Contains("D1Ship_Sloop at (8,2) health 1/2", Play.Run("screen"));
	}

	[Fact]
	public void DeckIsBuiltByDragAndDropCheckedByItsRulesAndPlayed()
	{
		Play.Boot("deck");
		Play.Run("click SinglePlayer", "wait 1", "click Avatars_Select(Clone)/Next", "wait 1", "click Campaign_MapPanel(Clone)/Next", "wait 1");
		Play.Click("Top Right Button", "Scratch", "Cards_Config(Clone)/Next");
		Assert.Contains("\"You must equip 5 different ship cards!\"", Play.Run("screen"));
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
