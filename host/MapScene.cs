// The map scenes, built the way the engine would load them: one builder serves every map of MapDescriptionList.
// It lays the hex map out from the tile kinds of TileDB and adds what a match looks up: spawners, camera, input,
// game manager, HUD, effects, the panel manager with its base panel for the end screens, and on the tutorial map its steps.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The map, one letter a tile from the top row: . water, # land, H/h harbor of team 0/1, V victory point,
	/// D/L/S damage, health and speed upgrade.
	/// </summary>
	static readonly string[] s_layout =
	{
		"............",
		"........#...",
		"...VD..LV...",
		".H...VV...h.",
		"...VS..DV...",
		"...#........",
		"............",
	};

	/// <summary>
	/// Where each team's starting fleet comes in, by speed priority.
	/// </summary>
	static readonly int[][,] s_fleetTiles =
	{
		new[,] { { 1, 2 }, { 2, 3 }, { 1, 4 } },
		new[,] { { 10, 2 }, { 9, 3 }, { 10, 4 } },
	};

	static void BuildMap()
	{
		GameObject ui = BuildInGamePanelManager();
		GameObject map = Inactive("Map", null);
		HexWorld world = map.AddComponent<HexWorld>();
		GameObject tilesRoot = Inactive("Tiles", map);
		BaseTile[] kinds = TileDB.Instance().DefinitionList;
		BaseTile[,] tiles = new BaseTile[world.MapWidth, world.MapHeight];
		for (int y = 0; y < world.MapHeight; y++)
		{
			for (int x = 0; x < world.MapWidth; x++)
			{
				Vector3 position = world.PointFromMapCoord(x, y);
				GameObject tile = (GameObject)UnityEngine.Object.Instantiate(Kind(kinds, s_layout[y][x]).gameObject, position, world.RotationFromSpherePos(position, 0));
				tile.transform.parent = tilesRoot.transform;
				tiles[x, y] = tile.GetComponent<BaseTile>();
			}
		}
		Set(world, "m_waterPrefab", Kind(kinds, '.').gameObject);
		for (int team = 0; team < s_fleetTiles.Length; team++)
		{
			for (int i = 0; i < s_fleetTiles[team].GetLength(0); i++)
			{
				DynamicSpawner spawner = Inactive("Spawner", map).AddComponent<DynamicSpawner>();
				spawner.transform.position = tiles[s_fleetTiles[team][i, 0], s_fleetTiles[team][i, 1]].transform.position;
				Set(spawner, "m_teamIndex", team);
				Set(spawner, "m_speedPriority", i);
			}
		}

		GameObject camera = Inactive("Main Camera", null);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = world.GetWorldCenter() + Vector3.up * (world.GetWorldRadius() + 15f);
		camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		GlobeCamera globe = camera.AddComponent<GlobeCamera>();
		globe.OriginTile = tiles[0, world.MapHeight - 1];
		globe.TopTile = tiles[0, 0];
		globe.RightTile = tiles[world.MapWidth - 1, world.MapHeight - 1];
		globe.StartPositions = new[] { tiles[1, 3], tiles[10, 3] };
		GameObject input = Inactive("InputHandler", null);
		Set(input.AddComponent<InputHandler>(), "m_inputCamera", camera.GetComponent<Camera>());
		GameObject tutorial = SceneLoader.IsTutorialLoaded() ? BuildTutorial(tiles) : null;
		foreach (GameObject go in new[] { ui, map, camera, input, tutorial }.Where(go => go != null))
		{
			go.SetActive(true);
		}
		ui.GetComponentInChildren<AobPanelManager>().CreateAndPushFlow(Resources.Load<Panel>("UI/InGame/InGamePanel"));
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/InGame/Effects"));
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/InGame/UIManager"));
		new GameObject("GameManager").AddComponent<GameManager>();
	}

	/// <summary>
	/// The tutorial's steps: a greeting, selecting a ship and moving it, playing a ship card onto the harbor,
	/// ending the turn, and the button back to port.
	/// </summary>
	static GameObject BuildTutorial(BaseTile[,] tiles)
	{
		GameObject root = Inactive("Tutorial", null);
		Set(root.AddComponent<TutorialManager>(), "m_cardItemIds", new[] { "card.zephyr" });
		Set(Step<TutorialSpeechBubble>(root, "1 Welcome"), "m_messageCode", "tutorial_welcome");
		TutorialTileTap select = Step<TutorialTileTap>(root, "2 Select");
		Set(select, "m_targetTile", tiles[1, 2]);
		Set(select, "m_requireEntityTap", true);
		TutorialTileTap move = Step<TutorialTileTap>(root, "3 Move");
		Set(move, "m_targetTile", tiles[3, 2]);
		Set(move, "m_deselectAfterTap", true);
		TutorialPlayCard card = Step<TutorialPlayCard>(root, "4 Card");
		Set(card, "m_cardIndex", 0);
		Set(card, "m_targetTile", tiles[1, 3]);
		Set(Step<TutorialWidgetTap>(root, "5 End Turn"), "m_widgetType", UIManager.WidgetType.SubmitTurnButton);
		Step<TutorialSubmitTurn>(root, "6 Score");
		Set(Step<TutorialSetActive>(root, "7 Done"), "m_targets", new[] { NGUITools.AddChild(root, Resources.Load<GameObject>("UI/InGame/TutorialDone")) });
		return root;
	}

	static T Step<T>(GameObject tutorial, string name) where T : TutorialStep
	{
		return Inactive(name, tutorial).AddComponent<T>();
	}

	/// <summary>
	/// The tile kind a letter of the layout stands for.
	/// </summary>
	static BaseTile Kind(BaseTile[] kinds, char letter)
	{
		Type[] special = { typeof(HarborTile), typeof(VictoryPointTile), typeof(DamageUpgradeTile), typeof(HealthUpgradeTile), typeof(SpeedUpgradeTile) };
		int index = "HVDLS".IndexOf(char.ToUpper(letter));
		if (index < 0)
		{
			return kinds.First(kind => kind.IsWater() == (letter == '.') && special.All(type => kind.GetComponent(type) == null));
		}
		return kinds.First(kind => kind.GetComponent(special[index]) != null && (index > 0 || kind.GetComponent<HarborTile>().TeamIndex == (letter == 'h' ? 1 : 0)));
	}

	/// <summary>
	/// The UI root of a map scene: the panel manager with its header and prompt anchor, for the menus and end screens.
	/// </summary>
	static GameObject BuildInGamePanelManager()
	{
		GameObject root = BuildPanelManager();
		Set(Get(root.transform.Find("Camera").GetComponent<AobPanelManager>(), "m_defaultOptions"), "ShowTopHeader", false);
		return root;
	}
}
