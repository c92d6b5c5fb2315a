using System;
using UnityEngine;

/// <summary>
/// Runs a match in a map scene: on start it builds the map and the mode for what the frontend sent
/// (or the tutorial the scene holds) and lifts the loading screen, then ticks the mode every frame. It
/// also keeps the selection and answers who is playing.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Raised once the mode exists, before it is initialized, so scene objects can hide themselves.
    /// </summary>
    public static event Action<GameMode> OkToHideSceneObjects;

    public InGameMetricsTracker m_metrics = new InGameMetricsTracker();

    private ISelectable m_selected;
    private Unit m_nextSelected;
    private GlobeCamera m_globeCam;

    public GameMode Mode { get; private set; }

    public GameTeam[] Teams
    {
        get { return Mode != null ? Mode.Teams : null; }
    }

    public int PlayerTeamIndex
    {
        get { return Mode.PlayerTeamIndex; }
    }

    public GameTeam PlayerTeam
    {
        get { return Teams[PlayerTeamIndex]; }
    }

    public GameTeam EnemyTeam
    {
        get { return Teams[(PlayerTeamIndex + 1) % Teams.Length]; }
    }

    public int VisibleCurrentPlayerIndex
    {
        get { return Mode.VisibleCurrentPlayerIndex; }
    }

    public GameTeam VisibleCurrentPlayer
    {
        get { return Teams != null ? Teams[VisibleCurrentPlayerIndex] : null; }
    }

    public int CurrentActionPoints
    {
        get { return PlayerTeam.m_actionPoints; }
    }

    public GlobeCamera GlobeCam
    {
        get
        {
            if (m_globeCam == null)
            {
                m_globeCam = FindObjectOfType(typeof(GlobeCamera)) as GlobeCamera;
            }
            return m_globeCam;
        }
    }

    /// <summary>
    /// Setting deselects the previous selection and selects the new one.
    /// </summary>
    public ISelectable Selected
    {
        get { return m_selected; }
        set
        {
            if ((m_selected as UnityEngine.Object) != null)
            {
                m_selected.Deselect();
            }

            m_selected = value;
            if (m_selected != null)
            {
                m_selected.Select();
            }
        }
    }

    /// <summary>
    /// Selects the unit once the current state has finished performing its actions.
    /// </summary>
    public void SetNextSelected(Unit unit)
    {
        m_nextSelected = unit;
    }

    /// <summary>
    /// Compares with the team of the selected unit, or of the acting player when no unit is
    /// selected.
    /// </summary>
    public bool IsOnSelectedUnitTeam(GameTeam team)
    {
        Unit unit = m_selected as Unit;
        return team == (unit != null ? unit.m_base.Team : PlayerTeam);
    }

    private void Awake()
    {
        InitializeSingletonInstance(this);
    }

    private void Start()
    {
        Singleton<HexWorld>.Instance.GenerateMap();
        Singleton<HexWorld>.Instance.PostProcessMap();

        Mode = CreateMode(Datagram.Take());

        if (OkToHideSceneObjects != null)
        {
            OkToHideSceneObjects(Mode);
        }

        Mode.Initialize();

        // The level is ready: the loading screen goes.
        SplashScreen splashScreen = UI.GetSplashScreen();
        if (splashScreen != null)
        {
            splashScreen.ActivityFinished(splashScreen.FadeOut);
        }
    }

    private void Update()
    {
        if (Mode == null)
        {
            return;
        }

        Mode.Update();

        if (m_nextSelected != null && Mode.CurrentGameState != null && !Mode.CurrentGameState.PerformingActions())
        {
            Selected = m_nextSelected;
            m_nextSelected = null;
        }
    }

    /// <summary>
    /// A scene started without a datagram plays the tutorial it holds.
    /// </summary>
    private static GameMode CreateMode(Datagram datagram)
    {
        if (datagram == null)
        {
            MapId mapId = SceneLoader.GetCurrentMapId();
            BackendGameHeader header = BackendGameHeader.CreateOfflineHeader(mapId);
            TutorialManager tutorialManager = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
            return new TutorialMode(header, GameDefinition.CreateOfflineGame(mapId, null), tutorialManager);
        }

        if (datagram.Scenario != null)
        {
            return new CampaignMatch(datagram.Scenario.Header, CampaignMatch.CreateCampaignMatch(datagram.Scenario), datagram.Scenario);
        }

        GameDataBundle bundle = datagram.GameData;
        GameDefinition game = new GameDefinition(bundle.RawDefinitionData);
        switch (bundle.Mode)
        {
            case GameModeEnum.RankedMatch:
            case GameModeEnum.FriendMatch:
                return new OnlineMatch(bundle.Header, game);
            case GameModeEnum.AITest:
                return new AITestMode(bundle.Header, game);
            case GameModeEnum.Replay:
                return new ReplayMatch(bundle.Header, game);
            default:
                return new PassAndPlayMatch(bundle.Header, game);
        }
    }
}
