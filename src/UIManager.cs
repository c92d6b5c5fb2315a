/*
 * Builds the in-game HUD and exposes its parts as a singleton. Awake first hands itself to
 * InitializeSingletonInstance, then instantiates the HUD prefabs from the serialized groups under
 * screen anchors and keeps the resulting components in read-only properties. The letterbox, help
 * prompt, screen blocker and tap-to-continue start hidden until other code enables them. Later
 * calls create splash screens, turn panels, combat text and indicators on demand. The player info
 * array filled in Awake is shared by GetPlayerInfo, GetWidget and GetActiveUndoWidget, so none of
 * them can be used before Awake.
 */
using UnityEngine;

public class UIManager : Singleton<UIManager>
{
	public enum TargetIndicatorType
	{
		Movement,
		Attack,
		Special,
		Spawn,
	}

	/// <summary>
	/// Keys for GetWidget; NUM_WIDGET_TYPES is a count marker, and GetWidget returns null for it.
	/// </summary>
	public enum WidgetType
	{
		SubmitTurnButton,
		MenuButton,
		StoreButton,
		UndoButton,
		NUM_WIDGET_TYPES,
	}

	/// <summary>
	/// Most of these are instantiated once in Awake; CombatTextPrefab is instead instantiated
	/// afresh on each ShowCombatText call.
	/// </summary>
	[System.Serializable]
	public class HudPrefabs
	{
		public GameObject ActionPointGizmoPrefab ;
		public GameObject BottomWoodBarPrefab ;
		public GameObject CardDockUIPrefab;
		public InGameUIWidget StoreButtonPrefab;
		public InGameUIWidget MenuButtonPrefab;
		public GameObject ChatButtonPrefab;

		/// <summary>
		/// Awake sizes the player info array from this length but fills only indexes 0 and 1, so at
		/// least two entries are needed.
		/// </summary>
		public PlayerInfo[] PlayerInfoPrefabs = new PlayerInfo[2];

		public InGameUIWidget TurnNumberPrefab;
		
		public CombatText CombatTextPrefab;
	}

	/// <summary>
	/// Scene objects referenced directly rather than instantiated, exposed through SubmitTurnButton
	/// and SubmitTurnButtonHighlight.
	/// </summary>
	[System.Serializable]
	public class HudObjects
	{
		public InGameUIWidget SubmitTurnButton;
		public GameObject SubmitTurnButtonHighlight;
	}

	[System.Serializable]
	public class NonPrimaryHUDPrefabs
	{
		public ReplayControls FullGameReplayControlsPrefab;
		public ReplayControls SingleTurnReplayControlsPrefab;
		public GameObject CardReplayContainerPrefab;
		public Letterbox LetterboxPrefab;
		public TalkBubble HelpPromptPrefab;
		public InGameUIWidget ScreenBlocker;
		public GameObject TapToContinue;
	}

	/// <summary>
	/// Nothing here is built in Awake; the Show and Create methods make a new instance on every
	/// call.
	/// </summary>
	[System.Serializable]
	public class PromptPrefabs
	{
		public ModalPrompt NewGameSplashPrefab;
		public ModalPrompt VictoryDefeatSplashPrefab;
		public TurnIntroPanel TurnIntroPanelPrefab;
		public InGameUIWidget EndOfPassAndPlayPanel;
		public OnlineTurnEndPanel OnlineTurnEndPanelPrefab;
		public MenuPanel MenuPanelPrefab;
	}

	/// <summary>
	/// Parents for all instantiated UI; Awake and the create methods dereference these, so each
	/// used anchor must be assigned.
	/// </summary>
	[System.Serializable]
	public class Anchors
	{
		public UIAnchor Center;
		public UIAnchor TopLeft;
		public UIAnchor Top;
		public UIAnchor TopRight;
		public UIAnchor BottomLeft;
		public UIAnchor Bottom;
		public UIAnchor BottomRight;
		public UIAnchor CardDock;
		public UIAnchor CardDealOrigin;
		public UIAnchor Achievements;
		public UIAnchor InfoPanel;
		public UIAnchor UnitLabelDock;
	}

	[SerializeField] private HudPrefabs m_hudPrefabs;
	[SerializeField] private HudObjects m_hudObjects;
	private PlayerInfo[] m_playerInfoInstances;

	public AudioClip[] CardDealSounds;

	[SerializeField] private NonPrimaryHUDPrefabs m_nonPrimaryHudPrefabs;

	[SerializeField] private GameObject m_storeTutorialArrow;

	[SerializeField] private PromptPrefabs m_promptPrefabs;

	public UIFont m_font;
	public UIAtlas m_sharedAtlas;

	public Material m_pipMaterial;
	public UISprite m_pipSprite;

	[SerializeField] private Anchors m_anchors = new Anchors();

	[SerializeField] Camera _uiCamera;
	[SerializeField] Camera _uiCameraPrompt;

	public Camera CardDockUICamera { get { return m_anchors.CardDock.uiCamera; } }

	public Transform CardDealOrigin { get { return m_anchors.CardDealOrigin.transform; } }
	public GameObject UnitInfoAnchor { get { return m_anchors.InfoPanel.gameObject; } }
	public UIAnchor AchievementAnchor { get { return m_anchors.Achievements; } }

	public UIAnchor UnitLabelDock	{ get { return m_anchors.UnitLabelDock; } }
    public UILabel ActionPoints { get; private set; }
    public GameObject ActionPointGizmo { get; private set; }
    public GameObject BottomWoodBarPrefab { get; private set; }

    public CardDockUI CardDockUI { get; private set; }
    public InGameUIWidget StoreButton { get; private set; }
	public InGameUIWidget MenuButton { get; private set; }
	public InGameUIWidget TurnNumberButton { get; private set; }
    public UILabel TurnNumber { get; private set; }
	public InGameUIWidget SubmitTurnButton { get { return m_hudObjects.SubmitTurnButton; } }
	public GameObject SubmitTurnButtonHighlight { get { return m_hudObjects.SubmitTurnButtonHighlight; } }

	public ReplayControls FullGameReplayControls { get; private set; }
	public ReplayControls SingleTurnReplayControls { get; private set; }

	public CardReplayContainer CardReplay { get; private set; }

	public Letterbox LetterboxController { get; private set; }

	public TalkBubble HelpPrompt { get; private set; }

	public InGameUIWidget ScreenBlocker { get; private set; }

	public InGameUIWidget TapToContinue { get; private set; }
	public GameObject StoreTutorialArrow { get { return m_storeTutorialArrow; } }
	public UnityEngine.Camera UICamPerspective { get { return _uiCamera; } }
	public UnityEngine.Camera UICamPrompt { get { return _uiCameraPrompt; } }

	void Awake()
	{
		InitializeSingletonInstance( this );

		// instantiate the player info UI objects
		m_playerInfoInstances = new PlayerInfo[ m_hudPrefabs.PlayerInfoPrefabs.Length ];
		// Player 0 goes bottom-left and player 1 bottom-right; GetPlayerInfo and GetWidget rely on
		// that index order.
		m_playerInfoInstances[ 0 ] = InstantiateUIOnAnchor( m_anchors.BottomLeft, m_hudPrefabs.PlayerInfoPrefabs[ 0 ] );
		m_playerInfoInstances[ 1 ] = InstantiateUIOnAnchor( m_anchors.BottomRight, m_hudPrefabs.PlayerInfoPrefabs[ 1 ] );

		// setup AP
		ActionPointGizmo = NGUITools.AddChild(m_anchors.Bottom.gameObject, m_hudPrefabs.ActionPointGizmoPrefab);
		// The action point label is the first UILabel found in the new gizmo's hierarchy.
		ActionPoints = ActionPointGizmo.GetComponentInChildren<UILabel>();
		
		// setup Wood bar
		BottomWoodBarPrefab = NGUITools.AddChild(m_anchors.Bottom.gameObject, m_hudPrefabs.BottomWoodBarPrefab);

		// instantiate the top widgets
		TurnNumberButton = InstantiateUIOnAnchor( m_anchors.Top, m_hudPrefabs.TurnNumberPrefab );
		TurnNumber = TurnNumberButton.gameObject.GetComponentInChildren<UILabel>();
		
		StoreButton = InstantiateUIOnAnchor( m_anchors.TopLeft, m_hudPrefabs.StoreButtonPrefab );
		MenuButton = InstantiateUIOnAnchor( m_anchors.TopRight, m_hudPrefabs.MenuButtonPrefab );


		// The explicit type argument selects the GameObject overload, which then searches the new
		// object for the component.
		CardDockUI = InstantiateUIOnAnchor<CardDockUI>(m_anchors.CardDock, m_hudPrefabs.CardDockUIPrefab);




		
		// The letterbox is parented to the prompt camera's object rather than an anchor, and is
		// given that camera before being hidden.
		LetterboxController = NGUITools.AddChild( _uiCameraPrompt.gameObject, m_nonPrimaryHudPrefabs.LetterboxPrefab.gameObject ).GetComponent<Letterbox>();
		LetterboxController.Initialize( _uiCameraPrompt );
		LetterboxController.gameObject.SetActive( false );
		FullGameReplayControls = InstantiateUIOnAnchor<ReplayControls>( m_anchors.Top, m_nonPrimaryHudPrefabs.FullGameReplayControlsPrefab );
		SingleTurnReplayControls = InstantiateUIOnAnchor<ReplayControls>( m_anchors.Top, m_nonPrimaryHudPrefabs.SingleTurnReplayControlsPrefab );
		CardReplay = InstantiateUIOnAnchor<CardReplayContainer>( m_anchors.CardDock, m_nonPrimaryHudPrefabs.CardReplayContainerPrefab );
		HelpPrompt = InstantiateUIOnAnchor( m_anchors.Top, m_nonPrimaryHudPrefabs.HelpPromptPrefab );
		HelpPrompt.gameObject.SetActive( false );
		ScreenBlocker = InstantiateUIOnAnchor(m_anchors.Center, m_nonPrimaryHudPrefabs.ScreenBlocker );
		ScreenBlocker.gameObject.SetActive( false );

		TapToContinue = InstantiateUIOnAnchor<InGameUIWidget>(m_anchors.BottomRight, m_nonPrimaryHudPrefabs.TapToContinue );
		TapToContinue.gameObject.SetActive( false );
	}

	/// <summary>
	/// Delegates to the GameObject overload, so the result is the first T found under the new
	/// instance, which may be a child rather than the copied root.
	/// </summary>
	T InstantiateUIOnAnchor<T>( UIAnchor anchor, T prefab ) where T:Component
	{
		return InstantiateUIOnAnchor<T>(anchor, prefab.gameObject);
	}

	/// <summary>
	/// NGUITools.AddChild copies the prefab under the anchor; GetComponentInChildren returns null
	/// if the copy holds no T.
	/// </summary>
	T InstantiateUIOnAnchor<T>( UIAnchor anchor, GameObject prefab ) where T:Component
	{
		T comp = NGUITools.AddChild( anchor.gameObject, prefab ).GetComponentInChildren<T>();
		return comp;
	}
	
	/// <summary>
	/// playerIndex must index the array built in Awake, such as 0 for bottom-left or 1 for
	/// bottom-right.
	/// </summary>
	public PlayerInfo GetPlayerInfo( int playerIndex )
	{
		return m_playerInfoInstances[ playerIndex ];
	}

	public void FillHand( CardInstance[] cards, int numUsedLastTurn )
	{
        CardDockUI.FillDock(cards,numUsedLastTurn);
	}

	/// <summary>
	/// Parented to the unit label dock; the caller keeps and manages the returned object.
	/// </summary>
	public GameObject CreateIndicator( GameObject prefab )
	{
		return NGUITools.AddChild( m_anchors.UnitLabelDock.gameObject, prefab );
	}

	/// <summary>
	/// Created from the ModalPrompt splash prefab, cast to Prompt and shown before being returned.
	/// </summary>
	public Prompt ShowNewGameSpash()
	{
		Prompt newPanel = UI.CreatePanel( m_anchors.Center.gameObject, m_promptPrefabs.NewGameSplashPrefab ) as Prompt;
		newPanel.Show();
		return newPanel;
	}

	public ModalPrompt ShowVictoryDefeatSplash()
	{
		ModalPrompt newPanel = UI.CreatePanel( m_anchors.Center.gameObject, m_promptPrefabs.VictoryDefeatSplashPrefab ) as ModalPrompt;
		newPanel.Show();
		return newPanel;
	}

	/// <summary>
	/// Each call makes a separate CombatText under the unit label dock, then Init binds it to the
	/// target and value.
	/// </summary>
	public void ShowCombatText( GameObject target, int value )
	{
		CombatText combatText = InstantiateUIOnAnchor( m_anchors.UnitLabelDock, m_hudPrefabs.CombatTextPrefab );
		combatText.Init( target, value );
	}

	/// <summary>
	/// These Create methods place a new panel on the center anchor without showing it; display and
	/// removal are left to the caller.
	/// </summary>
	public TurnIntroPanel CreateTurnIntroPanel()
	{
		return InstantiateUIOnAnchor( m_anchors.Center, m_promptPrefabs.TurnIntroPanelPrefab );
	}

	public InGameUIWidget CreatePassAndPlayEndTurnPanel()
	{
		return InstantiateUIOnAnchor( m_anchors.Center, m_promptPrefabs.EndOfPassAndPlayPanel );
	}

	public OnlineTurnEndPanel CreateOnlineTurnEndPanel()
	{
		return InstantiateUIOnAnchor( m_anchors.Center, m_promptPrefabs.OnlineTurnEndPanelPrefab );
	}

	/// <summary>
	/// Unlike the other panels, the menu goes through UI.CreatePromptAndShow rather than an anchor
	/// and is shown on creation.
	/// </summary>
	public MenuPanel CreateMenuPanel()
	{
		return UI.CreatePromptAndShow( m_promptPrefabs.MenuPanelPrefab ) as MenuPanel;
	}

	/// <summary>
	/// playerIndex is read only for UndoButton: for example (UndoButton, 1) returns the
	/// bottom-right player info's undo button, while (MenuButton, 1) ignores the index.
	/// </summary>
	public InGameUIWidget GetWidget( WidgetType type, int playerIndex )
	{
		switch( type )
		{
		case WidgetType.SubmitTurnButton:
			return SubmitTurnButton;
		case WidgetType.MenuButton:
			return MenuButton;
		case WidgetType.StoreButton:
			return StoreButton;
		case WidgetType.UndoButton:
			return m_playerInfoInstances[ playerIndex ].UndoButton;
		default:
			return null;
		}
	}

	/// <summary>
	/// Checks player infos in index order, so if both undo buttons are active, player 0's is
	/// returned; null when none is active in the hierarchy.
	/// </summary>
	public InGameUIWidget GetActiveUndoWidget()
	{
		foreach( PlayerInfo inst in m_playerInfoInstances )
		{
			if( inst.UndoButton.gameObject.activeInHierarchy )
			{
				return inst.UndoButton;
			}
		}

		return null;
	}
}
