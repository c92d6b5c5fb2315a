/*
 * Keeps a stack of UI panels and keeps the shared chrome in step with whichever panel is on top:
 * the header, the back and top-right buttons, the store bar, the background poster and the
 * currency labels. A push creates a panel from a prefab, hides the previous top panel, applies the
 * new panel's config options and looped music, and blocks input for a short time. A pop reverses
 * these steps and shows the panel beneath again. Every frame, Update polls the game session state;
 * when it leaves OK while the UI state is still OK, a coroutine alerts the user and then logs out,
 * reauthenticates or just resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;


[RequireComponent(typeof(UICamera))]
[RequireComponent(typeof(Camera))]
public class AobPanelManager : Singleton<AobPanelManager>
{
	/// <summary>
	/// Scene references to the persistent chrome; UsePanelConfigOptions toggles them for each new
	/// top panel, and OnProfileChanged fills the gold and gem labels.
	/// </summary>
	[Serializable]
	private class ChildUIElements
	{
		public BootyButton BackButton;
		public BootyButton TopRightButton;
		public GameObject BackgroundPoster;
		public GameObject BottomStoreBar;
		public TopHeaderPanel HeaderBar;
		public GameObject FPSLabel;
		public GameObject[] BackgroundObjects = new GameObject[0];
		public UILabel GoldLabel;
		public UILabel GemsLabel;
	}

	/// <summary>
	/// Prefab references exposed through PanelPrefabs; of these, only DoubleTapReminder is used
	/// directly in this class.
	/// </summary>
	[Serializable]
	public class PanelPrefabsClass
	{
		public Panel Store;
		public Panel CouponCodeRedeem;
		public Panel Help;
		public Panel Help_HowToPlay;
		public Panel Help_TopicPanel;
		public Panel Help_CardLegend;
		public Panel Help_LeagueHelp;
		public Panel Avatars_Select;
		public Panel Avatars_Details;
		public Prompt AvatarRapSheetPrompt;
		public AvatarRapSheet AvatarRapSheetVisual;
		public Panel Cards_Config;
		public Panel Games_List;
		public Panel Games_New;
		public Panel Games_Skirmish;
		public Panel Games_Skirmish_Maps;
		public Panel Games_ChallengeFriends;
		public Panel Games_AI;
		public CampaignMapPanel Campaign_MapPanel;
		public CampaignObjectivesPrompt Campaign_ObjectivesPrompt;
		public Panel Profile_Achievements;
		public Panel Profile_Leaderboards;
		public Panel Options;
		public Panel ProfileSettings;
		public Panel SocialConnectSettings;
		public Panel PlayerCreatedNick;
		public Panel GameSettings;
		public Panel LinkADevice;
		public Prompt SocialNetworkSelector;
		public Prompt PurchaseCostTypeSelector;
		public Prompt TutorialOverlays;
		public Prompt DoubleTapReminder;
		public Panel Salebration;
		public VictoryScreen Victory;
		public CampaignVictoryScreen VictoryScreen_SinglePlayer;
		public Panel AIThinkingPanel;
		public Panel CraftPanel;
		public Panel NewsPanel;
	}

	/// <summary>
	/// One card-back prefab per kind of object; CreateBackOfCard picks among them.
	/// </summary>
	[Serializable]
	public class BackOfCardVariants
	{
		public CardBackPanel Ship;
		public CardBackPanel Curse;
		public CardBackPanel Tile;
	}

	[SerializeField]
	private ChildUIElements m_childElements = new ChildUIElements();

	[SerializeField]
	private PanelPrefabsClass m_panelPrefabs = new PanelPrefabsClass();

	[SerializeField]
	private BackOfCardVariants m_backOfCardVariants = new BackOfCardVariants();

	/// <summary>
	/// Chrome settings applied in Start when nothing has been pushed yet.
	/// </summary>
	[SerializeField]
	private PanelConfigOptions m_defaultOptions = new PanelConfigOptions();

	/// <summary>
	/// The top entry is the only visible panel; the bottom entry is the base panel, which
	/// RevertFlow keeps unless asked to destroy it.
	/// </summary>
	private Stack<AobPanel> m_AobPanelStack = new Stack<AobPanel>();

	/// <summary>
	/// DisableInput clears this during a transition and sets it again after m_transitionUIDelay
	/// seconds; BackButtonHandler and the Escape handling in Update check it.
	/// </summary>
	public bool m_isInputEnabled = true;

	/// <summary>
	/// UsePanelConfigOptions resets this to RevertFlow whenever the top panel changes, so a
	/// callback registered through ActivateTopRightButtonAndRegisterCallback lasts only until the
	/// next push or pop.
	/// </summary>
	private Action m_onTopRightButtonPressed;

	/// <summary>
	/// Social sign-in state recorded when the app is paused and compared on resume.
	/// </summary>
	private bool m_prePauseSocialActive;

	public float m_transitionUIDelay;

	/// <summary>
	/// Holds the error being handled while HandleSessionStateError runs; UpdateSessionState starts
	/// no new handler until this is back to OK.
	/// </summary>
	private GameSession.SessionState m_currentUISessionState;

	public PanelPrefabsClass PanelPrefabs => m_panelPrefabs;

	/// <summary>
	/// PopFlow clears this when that panel is popped, and RevertFlow always clears it.
	/// </summary>
	public Panel TemporaryRootPanel { get; set; }

	public Panel CurrentPanel
	{
		get
		{
			if (m_AobPanelStack.Count > 0)
			{
				return m_AobPanelStack.Peek().ActualPanel;
			}
			return null;
		}
	}

	public int NumPanelsOnStack => m_AobPanelStack.Count;

	public event Action<Panel> FlowPoppedEvent;

	public GameSession.SessionState GetUISessionState()
	{
		return m_currentUISessionState;
	}

	public void Awake()
	{
		InitializeSingletonInstance(this);
	}

	/// <summary>
	/// Subscribes before the first refresh so later profile changes also update the labels; if no
	/// panel has been pushed yet, the default chrome is applied.
	/// </summary>
	public void Start()
	{
		GameSession.OnProfileChangedEvent += OnProfileChanged;
		if (GameSession.Profile != null)
		{
			OnProfileChanged();
		}
		if (CurrentPanel == null)
		{
			UsePanelConfigOptions(m_defaultOptions);
		}
	}

	private void OnApplicationQuit()
	{
		GameSession.Invalidate();
	}

	/// <summary>
	/// Removes the whole stack, including the old base, pushes basePanel as the new base, and then
	/// starts the background refresh loops.
	/// </summary>
	public void Initialize(Panel basePanel)
	{
		RevertFlow(destroyBase: true);
		CreateAndPushFlow(basePanel);
		CoroutineKeeper.Instance().StartCoroutine(GameSession.Products.UpdateIfAvailable());
		GameSession.StartOnlineDefinesUpdateLoop();
		GameSession.StartGameRefreshLoop();
	}

	/// <summary>
	/// Unity passes true when the app pauses and false when it resumes. On resume, the badge count
	/// is cleared and the games list is refreshed.
	/// </summary>
	public void OnApplicationPause(bool lostFocus)
	{
		if (!lostFocus)
		{
			bool authenticated = Social.Active.localUser.authenticated;
			// True only when the user was signed in before the pause and is signed out now; the
			// Google Play network is then removed from the session, and a child HomePanel, if
			// there is one, is told about it.
			if (m_prePauseSocialActive != authenticated && !authenticated)
			{
				StartCoroutine(GameSession.RemoveSocialNetwork(SocialNetwork.Brand.GooglePlay, SocialNetworkGooglePlay.Instance.GetAccountId(), SocialNetworkGooglePlay.Instance.GetAccessToken(), delegate(BackendImpl.RemoveSocialNetworkResponse response)
				{
					HomePanel homePanel = GetComponentInChildren<HomePanel>();
					if (null != homePanel)
					{
						homePanel.GoogleStateChange();
					}
				}));
			}
			GameSession.SetNotificationBadgeCount(0);
			RefreshGamesList();
		}
		else
		{
			m_prePauseSocialActive = Social.Active.localUser.authenticated;
		}
	}

	public void Update()
	{
		UpdateSessionState();
		// With exactly one panel on the stack, Escape clicks the active undo widget if there is
		// one, otherwise the menu button if it is active; deeper stacks are not handled here.
		if (!Singleton<Frontend>.Initialized() && m_isInputEnabled && m_AobPanelStack.Count == 1 && Input.GetKeyDown(KeyCode.Escape) && !ModalPrompt.AreThereCurrentlyOpenModalPrompts())
		{
			InGameUIWidget activeUndoWidget = Singleton<UIManager>.Instance.GetActiveUndoWidget();
			if (activeUndoWidget != null)
			{
				activeUndoWidget.SendMessage("OnClick");
				return;
			}
			InGameUIWidget widget = Singleton<UIManager>.Instance.GetWidget(UIManager.WidgetType.MenuButton, 0);
			if (widget != null && widget.gameObject.activeInHierarchy)
			{
				widget.SendMessage("OnClick");
			}
		}
	}

	protected IEnumerator WaitToEnableInput(Action doneCallback = null)
	{
		yield return new WaitForSeconds(m_transitionUIDelay);
		doneCallback?.Invoke();
	}

	/// <summary>
	/// Puts a screen-sized BoxCollider under the camera for the top panel's layer so clicks hit the
	/// collider instead of the UI, clears m_isInputEnabled, and after m_transitionUIDelay seconds
	/// sets input back on and destroys the collider. Any exception during setup is caught and
	/// ignored.
	/// </summary>
	private void DisableInput()
	{
		try
		{
			Camera camera = NGUITools.FindCameraForLayer(CurrentPanel.gameObject.layer);
			BoxCollider transitionBlocker = NGUITools.AddChild(camera.gameObject).AddComponent<BoxCollider>();
			// The depth uses the screen width as well, so the box is deep enough to cover the
			// whole UI.
			transitionBlocker.size = new Vector3(UI.GetScreenWidth(), UI.GetScreenHeight(), UI.GetScreenWidth());
			transitionBlocker.gameObject.name = "Transition Blocker Object";
			m_isInputEnabled = false;
			StartCoroutine(WaitToEnableInput(delegate
			{
				m_isInputEnabled = true;
				UnityEngine.Object.Destroy(transitionBlocker.gameObject);
			}));
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// The push itself happens inside action. If the prefab's PanelConfigOptionsContainer requires
	/// online, action runs only through GameSession.IfOnline, with onFlowNotCreated (a no-op when
	/// null) as the other branch; otherwise the push happens at once. onFlowCreated receives the
	/// new top panel's T component.
	/// </summary>
	public void CreateAndPushFlow<T>(Panel contentObjectPrefab, Action<T> onFlowCreated, Action onFlowNotCreated) where T : MonoBehaviour
	{
		Action action = delegate
		{
			if (CurrentPanel != null)
			{
				// Only the top panel stays active; PopFlow reactivates the one beneath.
				m_AobPanelStack.Peek().ActualPanel.gameObject.SetActive(value: false);
			}
			AobPanel item = new AobPanel(UI.CreatePanel(base.gameObject, contentObjectPrefab));
			m_AobPanelStack.Push(item);
			// A track pushed here is matched by PopLoopedTrack in PopFlow.
			if (item.ConfigOptions.LoopingTrack.Track != null)
			{
				Singleton<MusicManager>.Instance.PushLoopedTrack(item.ConfigOptions.LoopingTrack);
			}
			// Chrome is applied after the push so that the back-button rule sees the new stack
			// count.
			OnTopPanelChanged();
			T panel = CurrentPanel.GetComponent<T>();
			onFlowCreated(panel);
			DisableInput();
		};
		PanelConfigOptionsContainer configOptions = contentObjectPrefab.GetComponent<PanelConfigOptionsContainer>();
		if (configOptions != null && configOptions.Options.RequireOnline)
		{
			if (onFlowNotCreated == null)
			{
				onFlowNotCreated = delegate
				{
				};
			}
			GameSession.IfOnline(action, onFlowNotCreated, true);
		}
		else
		{
			action();
		}
	}

	public void CreateAndPushFlow<T>(Panel contentObjectPrefab, Action<T> onFlowCreated) where T : MonoBehaviour
	{
		CreateAndPushFlow(contentObjectPrefab, onFlowCreated, null);
	}

	public void CreateAndPushFlow(Panel contentObjectPrefab)
	{
		CreateAndPushFlow(contentObjectPrefab, delegate(Panel panel)
		{
		}, null);
	}

	/// <summary>
	/// Checks online first whatever the prefab's options say; CreateAndPushFlow checks again if the
	/// prefab itself requires online.
	/// </summary>
	public void CreateAndPushOnlineFlow<T>(Panel contentObjectPrefab, Action<T> onFlowCreated) where T : MonoBehaviour
	{
		Action onValue = delegate
		{
			CreateAndPushFlow(contentObjectPrefab, onFlowCreated);
		};
		GameSession.IfOnline(onValue, null, true);
	}

	public void CreateAndPushOnlineFlow(Panel contentObjectPrefab)
	{
		CreateAndPushOnlineFlow(contentObjectPrefab, delegate(Panel panel)
		{
		});
	}

	/// <summary>
	/// Steps in order: run the panel's pop hook, pop its music, raise FlowPoppedEvent while the
	/// panel still exists, destroy it, reapply chrome for the new top, then reactivate that panel
	/// and run its RunOnFlowPopped. Stack.Pop throws if the stack is empty.
	/// </summary>
	public void PopFlow()
	{
		if (CurrentPanel == TemporaryRootPanel)
		{
			TemporaryRootPanel = null;
		}
		AobPanel aobPanel = m_AobPanelStack.Pop();
		aobPanel.RunOnPopFlow();
		if (aobPanel.ConfigOptions.LoopingTrack.Track != null)
		{
			Singleton<MusicManager>.Instance.PopLoopedTrack(aobPanel.ConfigOptions.LoopingTrack);
		}
		if (this.FlowPoppedEvent != null)
		{
			this.FlowPoppedEvent(aobPanel.ActualPanel);
		}
		UI.DestroyPanel(aobPanel.ActualPanel);
		// Does nothing when the stack is now empty, so the previous chrome stays.
		OnTopPanelChanged();
		if (m_AobPanelStack.Any())
		{
			m_AobPanelStack.Peek().ActualPanel.gameObject.SetActive(value: true);
			m_AobPanelStack.Peek().RunOnFlowPopped();
		}
	}

	/// <summary>
	/// Calls PopFlow count times; zero or a negative count pops nothing.
	/// </summary>
	public void PopFlowMultiple(int count)
	{
		while (count > 0)
		{
			count--;
			PopFlow();
		}
	}

	/// <summary>
	/// Pops until target is on top or the stack is empty, then pops target too if includingTarget
	/// is set; if target is not on the stack, every panel is popped.
	/// </summary>
	public void PopFlow(Panel target, bool includingTarget)
	{
		while (CurrentPanel != target && CurrentPanel != null)
		{
			PopFlow();
		}
		if (includingTarget)
		{
			PopFlow();
		}
	}

	/// <summary>
	/// Pops everything above the base; for example, a stack of four panels takes three PopFlow
	/// calls. With destroyBase, the base object is then destroyed and the stack cleared without
	/// PopFlow's hooks, event or music pop.
	/// </summary>
	public void RevertFlow(bool destroyBase)
	{
		TemporaryRootPanel = null;
		while (m_AobPanelStack.Count > 1)
		{
			PopFlow();
		}
		if (destroyBase && CurrentPanel != null)
		{
			UnityEngine.Object.Destroy(CurrentPanel.gameObject);
			m_AobPanelStack.Clear();
		}
		StopCoroutine("GameRefreshLoop");
	}

	public void RevertFlow()
	{
		RevertFlow(destroyBase: false);
	}

	/// <summary>
	/// Sends methodName to every component under the top panel; with the default options, a missing
	/// receiver is not an error.
	/// </summary>
	public void BroadcastTop(string methodName, [Optional][DefaultParameterValue(null)] object parameter, [Optional][DefaultParameterValue(SendMessageOptions.DontRequireReceiver)] SendMessageOptions options)
	{
		if (CurrentPanel != null)
		{
			CurrentPanel.BroadcastMessage(methodName, parameter, options);
		}
	}

	public void OnTopPanelChanged()
	{
		if (m_AobPanelStack.Any())
		{
			PanelConfigOptions configOptions = m_AobPanelStack.Peek().ConfigOptions;
			if (configOptions != null)
			{
				UsePanelConfigOptions(configOptions);
			}
		}
	}

	public void SetHeaderTitle(string title)
	{
		m_childElements.HeaderBar.SetHeaderText(title);
	}

	public void ActivateTopRightButtonAndRegisterCallback(string spriteName, Action onTopRightPressed)
	{
		m_childElements.TopRightButton.SetPrimarySpriteName(spriteName);
		m_childElements.TopRightButton.gameObject.SetActive(value: true);
		m_onTopRightButtonPressed = onTopRightPressed;
	}

	public void DeactivateTopRightButton()
	{
		m_childElements.TopRightButton.gameObject.SetActive(value: false);
	}

	public void DeactivateBackButton()
	{
		m_childElements.BackButton.gameObject.SetActive(value: false);
	}

	public bool IsBackButtonActive => m_childElements.BackButton.gameObject.activeInHierarchy;

	private void OnTopRightPressed()
	{
		m_onTopRightButtonPressed();
	}

	public void SetTopRightButtonHighlight(bool state)
	{
		m_childElements.TopRightButton.Highlighted = state;
	}

	/// <summary>
	/// Shows the reminder once per context string: the context is recorded and the settings are
	/// saved at once. The AllDoubleTapRemindersSeen flag suppresses every reminder.
	/// </summary>
	public void ShowDoubleTapReminder(string reminderContext)
	{
		if (!PlayerGameSettingsManager.Instance.Settings.DoubleTapRemindersSeen.Contains(reminderContext) && !PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.AllDoubleTapRemindersSeen))
		{
			UI.CreatePromptAndShow(m_panelPrefabs.DoubleTapReminder);
			PlayerGameSettingsManager.Instance.Settings.DoubleTapRemindersSeen.Add(reminderContext);
			PlayerGameSettingsManager.Instance.Save();
		}
	}

	/// <summary>
	/// Refreshes only when the session is OK with no backend error and the top panel is a
	/// GameListPanel.
	/// </summary>
	public void RefreshGamesList()
	{
		GameSession.GetSessionState(out var state, out var outError);
		if (state == GameSession.SessionState.OK && outError == BackendError.None)
		{
			GameListPanel currentPanel = Singleton<AobPanelManager>.Instance.CurrentPanel as GameListPanel;
			if (currentPanel != null)
			{
				currentPanel.RefreshListFromNetwork();
			}
		}
	}

	/// <summary>
	/// No default card gives the Tile variant, a curse card gives Curse, and any other card gives
	/// Ship.
	/// </summary>
	public CardBackPanel CreateBackOfCard(ObjectInfoProvider infoProvider)
	{
		CardBackPanel prefab = null;
		if (infoProvider.DefaultCard == null)
		{
			prefab = m_backOfCardVariants.Tile;
		}
		else if (infoProvider.DefaultCard.m_base.IsCurse)
		{
			prefab = m_backOfCardVariants.Curse;
		}
		else
		{
			prefab = m_backOfCardVariants.Ship;
		}
		return UI.CreatePromptAndShow(prefab) as CardBackPanel;
	}

	/// <summary>
	/// Background objects follow ShowTopHeader and are sent Update when they are shown. The
	/// top-right button is reset each time to an exit sprite whose press reverts to the base panel.
	/// The poster shows when the stack is empty or the options ask for it.
	/// </summary>
	private void UsePanelConfigOptions(PanelConfigOptions options)
	{
		if (options.ShowTopHeader)
		{
			m_childElements.HeaderBar.Maximize();
			m_childElements.HeaderBar.SetHeaderText(options.TopHeaderTitle);
		}
		else
		{
			m_childElements.HeaderBar.Minimize();
		}
		GameObject[] backgroundObjects = m_childElements.BackgroundObjects;
		foreach (GameObject gameObject in backgroundObjects)
		{
			gameObject.SetActive(options.ShowTopHeader);
			if (options.ShowTopHeader)
			{
				gameObject.BroadcastMessage("Update");
			}
		}
		// For example, with only the base panel on the stack the back button stays hidden even if
		// HideBackButton is false.
		m_childElements.BackButton.gameObject.SetActive(!options.HideBackButton && m_AobPanelStack.Count > 1);
		m_childElements.BottomStoreBar.SetActive(options.ShowBottomStoreBar);
		m_childElements.TopRightButton.Highlighted = false;
		m_childElements.TopRightButton.SetPrimarySpriteName("Button_Exit");
		m_onTopRightButtonPressed = OnPanelConfigOptionsClosePressed;
		m_childElements.TopRightButton.Activated = true;
		m_childElements.TopRightButton.gameObject.SetActive(value: true);
		m_childElements.BackgroundPoster.SetActive(!m_AobPanelStack.Any() || options.ShowBackgroundPoster);
	}

	private void OnPanelConfigOptionsClosePressed()
	{
		RevertFlow();
	}

	/// <summary>
	/// Never pops the base panel.
	/// </summary>
	private void OnBackPressed()
	{
		if (m_AobPanelStack.Count > 1)
		{
			PopFlow();
		}
	}

	private void OnGoldPressed()
	{
		UI.Alert("Earn more gold by playing the game!", "You will be rewarded gold whether you win or lose a game.", null);
	}

	private void OnGemsPressed()
	{
		if (!GameSession.DoesPlayerNeedStoreTutorial() && !StorePanel.IsShowingCurrencyPanel())
		{
			StorePanel.CreateCurrencyPanel();
		}
	}

	private void OnProfileChanged()
	{
		m_childElements.GoldLabel.text = GameSession.Profile.Backend.Gold.ToString();
		m_childElements.GemsLabel.text = GameSession.Profile.Backend.Gems.ToString();
	}

	/// <summary>
	/// Waits until no modal prompt is open. For ReauthenticateUser no alert is shown; otherwise the
	/// coroutine waits until the alert is dismissed, so the caller continues only after the user
	/// has acknowledged it.
	/// </summary>
	private IEnumerator HandleNetworkCallFailed(GameSession.SessionState errorState, BackendError beError)
	{
		string message = HttpResponse.GetDefaultTextForError(beError);
		bool errorCleared = false;
		while (ModalPrompt.AreThereCurrentlyOpenModalPrompts())
		{
			yield return new WaitForEndOfFrame();
		}
		if (errorState == GameSession.SessionState.ReauthenticateUser)
		{
			errorCleared = true;
		}
		else
		{
			UI.Alert("title_avast", message, delegate
			{
				errorCleared = true;
			});
		}
		while (!errorCleared)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// States the UI is busy with errorState, then decides by state: NetworkCallFailed is reported
	/// only if the session was ever online; SessionInvalid is always reported and forces logout on
	/// a live backend, otherwise it is reported as an unresponsive server; ReauthenticateUser is
	/// reported and then reauthenticated. OK does nothing beyond the reset below.
	/// </summary>
	private IEnumerator HandleSessionStateError(GameSession.SessionState errorState, BackendError beError)
	{
		bool forceLogout = false;
		bool attemptReauth = false;
		bool reportError = false;
		m_currentUISessionState = errorState;
		switch (errorState)
		{
		case GameSession.SessionState.OK:
			break;
		case GameSession.SessionState.NetworkCallFailed:
			reportError = GameSession.everConnectedOnline;
			break;
		case GameSession.SessionState.SessionInvalid:
			reportError = true;
			if (GameSession.IsConnectedToLiveBackend())
			{
				forceLogout = true;
			}
			else
			{
				forceLogout = false;
				beError = BackendError.BackendServerUnresponsive;
			}
			break;
		case GameSession.SessionState.ReauthenticateUser:
			attemptReauth = true;
			reportError = true;
			break;
		}
		if (reportError)
		{
			yield return StartCoroutine(HandleNetworkCallFailed(errorState, beError));
		}
		GameSession.GetSessionState(out var state, out var _);
		// The UI state always returns to OK. The session state resets to OK only when the current
		// state is no worse than the one just handled, or after an invalid session. A worse error
		// that arrived meanwhile stays set, so the next Update picks it up.
		GameSession.SessionState handledState = m_currentUISessionState;
		m_currentUISessionState = GameSession.SessionState.OK;
		if (state <= handledState || handledState == GameSession.SessionState.SessionInvalid)
		{
			GameSession.SetSessionState(GameSession.SessionState.OK, BackendError.None);
		}
		if (attemptReauth)
		{
			yield return StartCoroutine(GameSession.Reauth());
		}
		else if (forceLogout)
		{
			bool forceReLogin = false;
			GameSession.Logout(forceReLogin);
		}
	}

	/// <summary>
	/// Called from Update every frame; at most one handler runs at a time, because
	/// m_currentUISessionState stays non-OK while one runs.
	/// </summary>
	private void UpdateSessionState()
	{
		GameSession.GetSessionState(out var state, out var outError);
		if (m_currentUISessionState != GameSession.SessionState.OK)
		{
			return;
		}
		if (state != GameSession.SessionState.OK)
		{
			StartCoroutine(HandleSessionStateError(state, outError));
		}
	}

	/// <summary>
	/// A back press from a content panel needs at least one panel on the stack, but from the header
	/// it needs more than one, so the header can never pop the base. The owner's handler runs
	/// first; the top panel is popped only if it allows it.
	/// </summary>
	public void OnPanelBackButtonPressed(Panel owner)
	{
		if ((m_AobPanelStack.Count > 0 && !(owner is TopHeaderPanel)) || (m_AobPanelStack.Count > 1 && owner is TopHeaderPanel))
		{
			owner.OnBackPressed();
			if (m_AobPanelStack.Peek().ActualPanel.CanPopOnBackButtonPress)
			{
				PopFlow();
			}
		}
	}
}
