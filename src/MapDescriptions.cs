using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Equality uses Id, so two separate MapId(5) objects are equal and hash the same.
/// </summary>
public class MapId
{
	public readonly int Id;
	
	public MapId(int id)
	{
		Id = id;
	}
	
	public static readonly MapId Invalid = new MapId(-1);
	
	/// <summary>
	/// Uses the overloaded ==, so any MapId with Id -1 is invalid, not only the Invalid instance.
	/// </summary>
	public bool IsValid()
	{
		return this != Invalid;
	}
	
	public override string ToString()
	{
		return Id.ToString();
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		MapId mapId = obj as MapId;
		// The cast to object stops this null check from calling the overloaded == again.
		if ((System.Object) mapId == null)
		{
			return false;
		}

		return mapId == this;
	}

	public override int GetHashCode()
	{
		return Id.GetHashCode();
	}

	public static bool operator==(MapId a, MapId b)
	{
		// if both point to the same object or both are null
		if (System.Object.ReferenceEquals(a, b))
		{
			return true;
		}

		// if either are null
		if (((object)a == null) || ((object)b == null))
		{
			return false;
		}

		// or are actual comparisons
		return a.Id == b.Id;
	}
	
	public static bool operator!=(MapId a, MapId b)
	{
		return !(a == b);
	}
}

[Serializable]
public class MapDescription
{
	public string DisplayName = string.Empty;
	public string ScenePath = string.Empty;
	/// <summary>
	/// -1 marks a description that has no id assigned.
	/// </summary>
	public int UniqueId = MapId.Invalid.Id;
	public Texture2D MapSelectionThumbnail;
	public bool IsPlayable = false;
	public bool IsDefault = false;
	public bool IsTestable = false;
	
	public MapDescription()
	{
	}
}

/// <summary>
/// A simple, static class that provides support for    
/// loading a specific level into our game realm.  It also     
/// provides a helper method that can easily launch a game    
/// in a new level.
/// </summary>
public class SceneLoader : ScriptableObject
{
	public const string mapDesriptionPrefab = "MapDescriptionList";
	private static MapDescriptionList m_mapDescriptions = null;
	
	/// <summary>
	/// The list object is kept across scene loads; the prefab is used only when no object with the
	/// MapDescriptions tag exists in the scene.
	/// </summary>
	private static void Init()
	{
		if (m_mapDescriptions != null)
			return;
		
		GameObject mapDescriptionsGO = GameObject.FindGameObjectWithTag("MapDescriptions");
		if (mapDescriptionsGO == null)
		{
			GameObject prefab = Resources.Load(mapDesriptionPrefab) as GameObject;
			mapDescriptionsGO = Instantiate(prefab) as GameObject;
		}
		DontDestroyOnLoad(mapDescriptionsGO);
		
		m_mapDescriptions = mapDescriptionsGO.GetComponent<MapDescriptionList>();
	}
	
	/// <summary>
	/// Switches the game realm to the specified level.  
	/// 
	/// Each level is identified by a unique numeric     
	/// identifier that matches up to the Level value on the Level object.
	/// </summary>
	/// <param name="mapId">The level to which the game realm should switch.</param>
	public static void Load(MapId mapId)
	{
		Init();

		// Looks up the index in the prefab's list, not the instance that Init cached.
		GameObject prefab = Resources.Load(mapDesriptionPrefab) as GameObject;
		Load(GetUnitySceneIndexFromMapId(mapId, prefab.GetComponent<MapDescriptionList>()));
	}	

	/// <summary>
	/// Switches the game realm to the specified scene  
	/// </summary>
	/// <param name="sceneIndex">The scene index to which the game realm should switch.</param>
	public static void Load(int sceneIndex)
	{
		// set platform-based graphics settings
		PlatformSettingsManager.SetPlaformBasedOnQualityLevel();

		// dispose mode
		if (Singleton<GameManager>.Instance != null)
		{
			// Done before coroutines are stopped, so the mode is disposed while they are still
			// running.
			Singleton<GameManager>.Instance.Mode.Dispose();
		}
		
		// stop ALL coroutines to make sure they all call their failsafes
		foreach (MonoBehaviour bahavior in FindObjectsOfType(typeof(MonoBehaviour)))
		{
			// unless they don't want to be
			if (bahavior is IDoNotStopCoroutinesOnLevelLoad)
			{
				continue;
			}
			
			bahavior.StopAllCoroutines();
		}

		// get handle on interstitial splash screen, which is also used as the loading screen
		SplashScreen loader = UI.GetSplashScreen();
		if (null != loader)
		{
			loader.FadeOut();
		}
		
		// A fresh splash screen is made each time; the old one only fades out.
		loader = UI.CreateSplashScreen(0f, SplashScreen.SplashScreenType.Interstitial);
		loader.FadeIn(() =>
		{
			// The priority is reset before the async load starts.
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
			Application.LoadLevelAsync(sceneIndex);
		});
	}
	
	/// <summary>
	/// Switches to the harbor/frontend level with the specified panel loading.
	/// </summary>
	/// <param name="panelToLoad">The panel to load.</param>
	public static void LoadFrontend(Frontend.PanelTypes panelToLoad)
	{
		if (panelToLoad != Frontend.PanelTypes.None)
			Frontend.PanelToLoad = panelToLoad;
		
		Init();
		Load(GetUnitySceneIndexFromMapId(new MapId(m_mapDescriptions.m_frontendMapId), m_mapDescriptions));
		MetricsManager.Log(new DataMetricNavigation(DataMetric.UIEventType.ScreenLoad, "Frontend"));
	}

	/// <summary>
	/// Switches to the harbor/frontend level with the campaign panel loaded for the specified avatar.
	/// </summary>
	/// <param name="avatarDefinition">Avatar to show campaign map for</param>
	public static void LoadCampaignMap(AvatarDefinition avatarDefinition)
	{
		Frontend.AvatarCampaignToLoad = avatarDefinition.Id.ToString();
		SceneLoader.LoadFrontend(Frontend.PanelTypes.Campaign);
	}

	/// <summary>
	/// Switches to an actual game level.  Also gives the level our current deck and the game mode 
	/// for the new game.
	/// </summary>
	/// <param name="newGame">The game mode and related settings for our new game.</param>
	public static void LaunchGame(GameDataBundle newGame)
	{
		// stop all looping music
		StopLoopingMusicByPoppingAoBPanel();

		if (Singleton<Frontend>.Initialized())
		{
			Singleton<AobPanelManager>.Instance.BroadcastTop("OnHideFlavor", null, SendMessageOptions.DontRequireReceiver);
		}

		Datagram.Create(newGame);
		
		SceneLoader.Load(newGame.Header.MapId);
		string displayName = GetDisplayNameFromMapId(newGame.Header.MapId, "UnknownGameMap");
		MetricsManager.Log(new DataMetricNavigation(DataMetric.UIEventType.ScreenLoad, displayName));
	}

	/// <summary>
	/// returns true if the tutorial level is loaded
	/// </summary>
	/// <returns></returns>
	public static bool IsTutorialLoaded()
	{
		Init();
		return Application.loadedLevel == GetUnitySceneIndexFromMapId(new MapId(m_mapDescriptions.m_tutorialMapId), m_mapDescriptions);
	}
	
	/// <summary>
	/// Switches to the tutorial map.
	/// </summary>
	public static void LoadTutorial()
	{
		Backend.Op.Acknowledge(GameSession.SessionId, "START_TUTORIAL", false, null);
		
		Init();
		
		MapId tutorialMapId = new MapId(m_mapDescriptions.m_tutorialMapId);
		int index = GetUnitySceneIndexFromMapId(tutorialMapId, m_mapDescriptions);
		SceneLoader.Load(index);
		
		MetricsManager.Log(new DataMetricNavigation(DataMetric.UIEventType.ScreenLoad, "Tutorial"));
	}

	public static void LoadScenario(CampaignScenario scenario)
	{
		// stop all looping music
		StopLoopingMusicByPoppingAoBPanel();
		
		scenario.Load();
		Datagram.Create(scenario);
		SceneLoader.Load(scenario.Header.MapId);
	}

	/// <summary>
	/// The index is the map's position in m_maps, so that array's order must match the scene order
	/// in the build; -1 means not found.
	/// </summary>
	public static int GetUnitySceneIndexFromMapId(MapId id, MapDescriptionList levels)
	{
		int unityIndex = -1;
		if (levels != null)
		{
			for (int i = 0; i < levels.m_maps.Length; i++)
			{
				if (levels.m_maps[i].UniqueId == id.Id)
				{
					unityIndex = i;
					break;
				}
			}
		}
		return unityIndex;
	}
	
	/// <summary>
	/// Returns Unique ID from current scene
	/// </summary>
	public static MapId GetCurrentMapId()
	{    
		Init();
		// This assumes the loaded scene index is also a valid index into m_maps.
		return new MapId(m_mapDescriptions.m_maps[Application.loadedLevel].UniqueId);
	}
		
	/// <summary>
	/// Return 'number of maps' so callers dont need to add to their lists
	/// </summary>
	public static int GetCount()
	{
		Init();
		return m_mapDescriptions.m_maps.Length;
	}
	
	/// <summary>
	/// Picks a random scene from the curated 'preference' list
	/// </summary>
	public static MapId GetRandomPlayable()
	{
		Init();

		// Random.Range with an int upper bound excludes it; with no playable maps the index
		// becomes 0 and the list access throws.
		List<MapDescription> playableList = new List<MapDescription>(m_mapDescriptions.m_maps.Where((MapDescription map) => { return map.IsPlayable; }));
		MapDescription start = playableList[UnityEngine.Random.Range(0, playableList.Count)];
		return new MapId(start.UniqueId);
	}

	public static bool IsShippingMap(MapId id)
	{
		Init();

		return m_mapDescriptions.m_maps.Any((MapDescription map) => { return map.UniqueId == id.Id && map.IsPlayable; });
	}

	public static MapId GetDefaultPlayable()
	{
		Init();

		// Returns the first map marked default, or Invalid if there is none.
		MapDescription firstStart = m_mapDescriptions.m_maps.FirstOrDefault((MapDescription map) => { return map.IsDefault; });
		return (firstStart != null ? new MapId(firstStart.UniqueId) : MapId.Invalid);
	}

	public static MapDescription GetMapDescription(MapId id)
	{
		Init();
		return m_mapDescriptions.m_maps.FirstOrDefault((MapDescription map) => { return map.UniqueId == id.Id; });
	}

	public static string GetDisplayNameFromMapId(MapId id, string fallback)
	{
		string name = fallback;
		MapDescription level = GetMapDescription(id);
		if (level != null)
		{
			name = level.DisplayName;
		}
		return name;
	}

	public static string GetScenePathFromMapId(MapId id, string fallback)
	{
		string path = fallback;
		MapDescription level = GetMapDescription(id);
		if (level != null)
		{
			path = level.ScenePath;
		}
		return path;
	}

	private static void StopLoopingMusicByPoppingAoBPanel()
	{
		// stop all looping music
		if (Singleton<Frontend>.Initialized() &&					// make sure the singleton is initialized
		    Singleton<AobPanelManager>.Instance.NumPanelsOnStack > 1) // make sure there's music to stop
		{
			// tell the AoBPanelManager to pop the current flow, to kill all
			// looping music currently playing
			Singleton<AobPanelManager>.Instance.PopFlow();
		}
	}
}
