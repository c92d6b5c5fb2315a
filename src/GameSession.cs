using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BestHTTP.SocketIO;
using GooglePlayGames;

public static class GameSession
{
	public enum NotificationNetwork
	{
		Apple,
		Android,
		Unknown
	}

	public enum SessionState
	{
		OK,
		NetworkCallFailed,
		ReauthenticateUser,
		SessionInvalid
	}

	public const SessionState kMostSevereSessionState = SessionState.SessionInvalid;

	public const string kGameCenterGlobalLeaderboardName = "LEADERBOARD_GLOBAL_SKILL_POINTS";
	public const string kGooglePlayGlobalLeaderboardName = "GOOGLE_PLAY_LEADERBOARD_ID";

	public const string kPersistentConnectionAddress = "{0}/socket.io/";
	public const string kSessionMessage = "{{\"message_id\": \"session\", \"session_id\": \"{0}\"}}";
	public const string kFromServerMessage = "server_message";
	public const string kToServerMessage = "message";

	public static SessionId SessionId;
	public static AccountId LocalAccountId;
	public static NotificationNetwork NotifyOn = NotificationNetwork.Unknown;
	public static string NotificationDeviceToken = string.Empty;
	private static bool AccountCreated = false;
	private static bool InventoryInitializeComplete = false;
	private static string InventoryError = string.Empty;
	private static PlayerProfile s_playerProfile = null;
	internal static PlayerProfile Profile
	{
		get { return s_playerProfile; }
	}

	internal static void SetPlayerProfile(PlayerProfile profile)
	{
		s_playerProfile = profile;
	}

	//if the last time we connected online didn't work, we can skip trying to get connected at every turn
	private static bool forceOfflineAtNextConnectionAttempt = false;
	public static event Action OnProfileChangedEvent = () => { };
	public static event Action OnSessionValidEvent = () => { };
	public static event Action OnSessionInvalidatedEvent = () => { };

	private static SessionState m_sessionState = SessionState.OK;
	private static BackendError m_sessionStateBackendError = BackendError.None;

	private static SocketManager m_socketIoManager = null;

	public const string kRandomProductValue = "Random Card";

	public static CA_AchievementManager Achievements = new CA_AchievementManager();
	public static AssetBundleManager AssetBundles = new AssetBundleManager();
	public static ProductManager Products = new ProductManager();

	public static List<BackendGameHeader> GameList = new List<BackendGameHeader>();

	public static List<BackendChallenge> ChallengeList = new List<BackendChallenge>();

	public static List<BackendFriend> FriendList = new List<BackendFriend>();

	public static int TotalFilteredFriends = 0;

	public static bool WasAccountCreated
	{
		get
		{
			return AccountCreated;
		}
		set
		{
			AccountCreated = value;
		}
	}

	public static bool everConnectedOnline {get; private set;}

	/// <summary>
	/// Sets the state without any ordering check; SessionInvalid also makes the next connection
	/// attempt go offline until a connect ends in a state other than SessionInvalid.
	/// </summary>
	public static void SetSessionState( SessionState state, BackendError error )
	{
		m_sessionState = state;
		m_sessionStateBackendError = error;

		if ( state == SessionState.SessionInvalid )
		{
			forceOfflineAtNextConnectionAttempt = true;
		}
	}

	/// <summary>
	/// Relies on SessionState being declared in ascending order of severity; adding a member out of
	/// order breaks this comparison and kMostSevereSessionState.
	/// </summary>
	public static void EscalateSessionState( SessionState state, BackendError error )
	{
		if ( state > m_sessionState )
		{
			SetSessionState( state, error );
		}
	}

	public static void GetSessionState( out SessionState state, out BackendError error )
	{
		state = m_sessionState;
		error = m_sessionStateBackendError;
	}

	public static DateTimeOffset LastGameListTime { get; private set; }
    public static bool GamesListReady { get; private set; }

	private static CoroutineKeeper GameRefreshCoroutineKeeper
	{
		get { return CoroutineKeeper.Instance("Game Refresh"); }
	}

	private static CoroutineKeeper OnlineDefinesUpdateCoroutineKeeper
	{
		get { return CoroutineKeeper.Instance("Online Defines Update"); }
	}

	public static bool IsInternetAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Runs once, on first use of any member. It invalidates first so the session starts with no
	/// profile and no lists, then registers for push notifications before any login.
	/// </summary>
	static GameSession()
	{
		Invalidate();

		NotifyOn = NotificationNetwork.Android;

		GoogleCloudMessagingManager.registrationSucceededEvent +=
			delegate(string deviceId)
			{
				NotificationDeviceToken = deviceId;
			};
		GoogleCloudMessagingManager.registrationFailedEvent +=
			delegate(string message)
			{
			};
		GoogleCloudMessagingManager.notificationReceivedEvent +=
			ReceiveRemoteNotification;

		// Register with GCM here
		Debug.Log("Attempting Remote Registration for Android Push Notifications...");
		// Registration completes asynchronously; NotificationDeviceToken stays empty until the
		// success event fires.
		GoogleCloudMessaging.register(OnlineDefines.AndroidDefinitions.playStoreAppID);

		// Check if app was launched from notification and display it.
		GoogleCloudMessaging.checkForNotifications();

		SetNotificationBadgeCount(0);

		everConnectedOnline = false;
		GamesListReady = false;
	}

	public static bool HasPassAndPlayGame() { return GetLocalGameData(GetPassAndPlaySavePath()) != null; }

	public static string GetPassAndPlaySavePath() { return DiskCache.GetNotRetainedDirectoryPath() + "/SkirmishSave.booty"; }
	public static string GetAISavePath() { return DiskCache.GetNotRetainedDirectoryPath() + "/SinglePlayerSave.booty"; }
	public static string GetRankedMatchSavePath(GameId gameID) { return DiskCache.GetNotRetainedDirectoryPath() + "/" + gameID.ToString() + ".booty"; }

	/// <summary>
	/// Returns null when the file is missing, unreadable, or its header fails validation. A
	/// finished game, meaning one with a winner, comes back wrapped as a replay so it is never
	/// resumed as playable.
	/// </summary>
	public static GameDataBundle GetLocalGameData(string skirmishPath)
	{
		if (System.IO.File.Exists(skirmishPath))
		{
			try
			{
				GameDataBundle skirmishBundle = GameDataBundle.LoadFromFile(skirmishPath);

				if( skirmishBundle != null && ((IValidatable)skirmishBundle.Header).Valid() )
				{
					if (skirmishBundle.Header.WinnerId != null)
					{
						return new GameDataBundle(skirmishBundle.RawDefinitionData, skirmishBundle.Header, GameModeEnum.Replay);
					}
					else
					{
						return skirmishBundle;
					}
				}
			}
			catch(Exception e)
			{
				Debug.LogError("Error loading saved skirmish game. " + e.Message + " " + e.StackTrace);
			}
		}

		return null;
	}

	/// <summary>
	/// Negative counts are clamped to zero. Both branches clear every notification, so the count
	/// only matters for the clamp.
	/// </summary>
	public static void SetNotificationBadgeCount(int count)
	{
		count = Math.Max(0, count);

		if (count == 0)
		{
			GoogleCloudMessaging.cancelAll();
		}
		else
		{
			GoogleCloudMessaging.cancelAll();
		}
	}

	// Call when should no longer be talking to the backend.  Like when we log out.
	public static void Invalidate()
	{
		Invalidate(true);
	}

	/// <summary>
	/// Passing false keeps the Backend state so Reauth can reconnect through it. Everything cached
	/// for the account is cleared either way, and the game refresh loop is stopped.
	/// </summary>
	public static void Invalidate(bool invalidateBackend)
	{
		if (invalidateBackend)
		{
			Backend.Invalidate();
		}

		DisconnectPersistentConnection();

		s_playerProfile = null;
		Products.Clear();
		GameList.Clear();
		FriendList.Clear();
		TotalFilteredFriends = 0;
		Achievements.Clear();
		MetricsManager.ClearCustomDimensions();
		MetricsManager.ClearCustomMetrics();
		SessionId = null;
		LocalAccountId = AccountId.Default;
		// Listeners fire after the session and lists are cleared but before LastGameListTime is
		// reset.
		OnSessionInvalidatedEvent();
		LastGameListTime = DateTimeOffset.MinValue;

		StopGameRefreshLoop();
	}

	public static bool IsValid()
	{
		return (SessionId != null) && (Profile != null);
	}

	private static IEnumerator CheckApplicationIntegrity()
	{
		// Genuine Check Available means Google Play Store (or iTunes) is able to check that the user trying to play the game has the app downloaded from the legit app stores.
		// If the version that is being told if genuine is false, that means it is not!

		if( Application.genuineCheckAvailable && !Application.genuine )
		{
			string message = "Oh no!";
			string reason = "Your app install is corrupt! Please download the game again from the Play Store.";
			yield return CoroutineKeeper.Instance().StartCoroutine( AbortApplication( message, reason ) );
		}
	}

	/// <summary>
	/// Never finishes: it keeps a coroutine that yields it waiting forever, so no later step runs.
	/// Quit happens only through the alert's callback.
	/// </summary>
	public static IEnumerator AbortApplication( string message, string reason )
	{
		UI.Alert( message, reason, () => { Application.Quit(); } );
		while ( true )
		{
			yield return new WaitForEndOfFrame();
		}
	}

	public static void AdjustGold(int delta)
	{
		Profile.Backend.Gold += delta;
		OnProfileChangedEvent();
	}

	public static void SetGold(int gold)
	{
		Profile.Backend.Gold = gold;
		OnProfileChangedEvent();
	}

	/// <summary>
	/// The value is written to the profile and the disk cache before the server answers, so a
	/// failed call leaves the local value set. On failure the session also drops to the offline
	/// server. Null callbacks are replaced inside the response handler.
	/// </summary>
	public static void SetClientValue(string key, int value, System.Action<BackendPurchaseResponse> onSuccess, System.Action<BackendPurchaseResponse> onFailed)
	{
		Profile.Backend.ClientValues[key] = value;
		DiskCache.Store(LocalAccountId, Profile, DiskCache.Category.NotRetainedAfterUpdate);
		PlayerGameSettingsManager.Instance.Save();
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.SetClientValue(key, value, SessionId, false,
		(BackendPurchaseResponse response) =>
		{
			if(onSuccess == null)
				onSuccess = x => {};
			if(onFailed == null)
				onFailed = x => {};

			if (response.Success)
			{
				if (response.BackendProfile != null && response.BackendProfile.Valid())
					InitFromServer(response.BackendProfile);

				onSuccess(response);
			}
			else
			{
				if (Backend.Server != Backend.ServerType.Offline)
					Backend.Connect(Backend.ServerType.Offline);

				if (response.BackendProfile != null && response.BackendProfile.Valid())
					InitFromServer(response.BackendProfile);

				onFailed(response);
			}
		}));
	}

	public static void SetGems(int gems)
	{
		Profile.Backend.Gems = gems;
		OnProfileChangedEvent();
	}

	// Adds item to our local inventory
	public static void OnItemAcquired(BackendItem item)
	{
		Profile.OnItemAcquired(item);
		OnProfileChangedEvent();
	}

	// Replaces server assumed item counts, like wins, losses etc.
	public static void SetItem(BackendItem item)
	{
		Profile.SetItem(item);
		OnProfileChangedEvent();
	}

	/// <summary>
	/// On first use the profile is built from the disk cache if there is one; otherwise from the
	/// server profile. A null backend still triggers the change event.
	/// </summary>
	public static void InitFromServer(BackendPublicProfile backend)
	{
		//its possible that server returned a profile with no resources - e.g. if you log in on multiple devicecs, and make a lot of purchases
		if ( s_playerProfile == null )
		{
			PlayerProfile cachedProfile = PlayerProfile.LoadCachedProfile();
			if( cachedProfile != null )
			{
				s_playerProfile = cachedProfile;
			}
			else
			{
				s_playerProfile = new PlayerProfile( backend );
			}
		}

		if ( backend != null )
		{
			Profile.InitFromServer(backend);
		}

		OnProfileChangedEvent();
	}

	/// <summary>
	/// The cached profile is deleted before Invalidate clears LocalAccountId, because the delete
	/// needs that id. The |= keeps a login prompt already requested.
	/// </summary>
	public static void Logout(bool forceReLogin)
	{
		DiskCache.DeleteCacheFile<PlayerProfile>(LocalAccountId, DiskCache.Category.NotRetainedAfterUpdate);

		Invalidate();
		Frontend.PromptUserToLogin |= forceReLogin;
		SceneLoader.LoadFrontend(Frontend.PanelTypes.None);
	}

	/// <summary>
	/// Connection setup runs in a fixed order: online defines, backend reset, asset bundles only at
	/// app launch, version and bundle warnings, then the connect itself. inGame is true when the
	/// frontend singleton is not up.
	/// </summary>
	public static IEnumerator InitializeBackendConnectivity( bool tryToGoOnline, System.Action ifOnline, System.Action ifOffline )
	{
		bool inGame = !Singleton<Frontend>.Initialized();

		// Prevents UI from changing while we are reconnecting and reauthenticating.
		 ModalPrompt emptyModalPrompt = UI.EmptyModalPrompt();

		if ( ifOnline == null )
		{
			ifOnline = () => {};
		}
		if ( ifOffline == null )
		{
			ifOffline = () => {};
		}
		AccountCreated = false;

		if( !OnlineDefines.Initialized )
		{
			ModalPrompt loading = null;
			if ( UI.GetSplashScreen() == null )
			{
				loading = UI.Loading("Please wait...", "Searching for server");
			}
			else
			{
				loading = UI.EmptyModalPrompt();
			}
			yield return CoroutineKeeper.Instance().StartCoroutine( OnlineDefines.Download(null) );
			loading.Close();
		}

		// Read once, before defines can change. An outdated app stays offline for this whole call.
		bool appVersionCompatibleWithBackend = OnlineDefines.AppVersion.IsCurrent();

		Backend.Invalidate();
		Backend.Initialize();

		//sanity check - only fetch all the asset bundles if we're booting up this game from app launch, e.g. loading frontend
		//i.e., noce the once the app is up and running, it doesn't matter if you don't have the latest asset bundle
		//your game simply does not load the new asset bundles
		if ( !inGame )
		{
			SplashScreen splashScreen = UI.GetSplashScreen();

			//load the entire asset bundle
			if( !AssetBundles.OnlineAssetBundlesLoadedSuccessfully )
			{
				if ( splashScreen == null )
				{
					splashScreen = UI.CreateSplashScreen(0.0f, SplashScreen.SplashScreenType.GameLogoStartScreen);
					bool doneFading = false;
					splashScreen.FadeIn(() => { doneFading = true; } );
					while ( !doneFading )
					{
						yield return new WaitForEndOfFrame();
					}

					//if we don't do this, in-app purchasing will not be alive in to code. something goes wrong
					Singleton<AobPanelManager>.Instance.RevertFlow(true); //to load the in-game flow for in-app purchasing. Season's scene doesn't have it's own flow
				}

				if ( AssetBundles.AssetBundlesLoadedSuccessfully )
				{
					//invalidate before trying to load the new asset bundles, which downloads a max
					//version file
					AssetBundles.Invalidate();
				}

				yield return CoroutineKeeper.Instance().StartCoroutine(LoadAssetBundles());

				//this is the first time we've loaded the frontend, which kicks off all our panel cues
				//we need to override the ifOnline/ifOffline as per what we have received from the loaded assets
				//connectToGameServer called subsequently will continue to call the same ifOnline and ifOffline
				//and will kick off the cues again. We only want this one time.
				ifOnline = ifOffline = Frontend.InitailzeAoBPanelManager;
			}

			if( splashScreen != null )
			{
				splashScreen.FadeOut();
			}
		}

		if (!appVersionCompatibleWithBackend)
		{
			Prompt alertPrompt = UI.Alert("title_avast", "Yer app be too olde, matey! Head to the App Store and update to play online!");

			yield return CoroutineKeeper.Instance().StartCoroutine(UI.WaitForPromptToGoAway(alertPrompt));
			tryToGoOnline = false;
		}

		if( tryToGoOnline && !AssetBundles.OnlineAssetBundlesLoadedSuccessfully )
		{
			string errorKey = (Application.internetReachability == NetworkReachability.NotReachable) ? "desc_nointernet" : "desc_needassetbundles";
			Prompt alertPrompt = UI.Alert("title_avast", errorKey);
			yield return CoroutineKeeper.Instance().StartCoroutine(UI.WaitForPromptToGoAway(alertPrompt));
		}

		// Offline when there is no network, no defines or the app is outdated. ConnectToBackend
		// can still force offline for other reasons.
		bool offline = !IsInternetAvailable() || !OnlineDefines.Initialized || !appVersionCompatibleWithBackend;

		yield return CoroutineKeeper.Instance().StartCoroutine( ConnectToBackend( offline ) );

		emptyModalPrompt.Close();

		if (IsConnectedToLiveBackend())
		{
			everConnectedOnline = true;
			StartOnlineDefinesUpdateLoop();
			if (ifOnline != null)
			{
				ifOnline();
			}
		}
		else
		{
			if (ifOffline != null)
			{
				ifOffline();
			}
		}

		// Set by HandleAuthResponse only for a player newly created on the live server; it is
		// cleared here so the nickname flow opens once.
		if ( AccountCreated )
		{
			Singleton<AobPanelManager>.Instance.CreateAndPushFlow( Singleton<AobPanelManager>.Instance.PanelPrefabs.PlayerCreatedNick );
			AccountCreated = false;
		}
	}

	// This function connects to the best available server (online or offline).
	// If the last connection attempt online failed, SessionState will be set to something != SessionState.OK.
	// If SessionState is SessionState.SessionInvalid, this function will try to connect to the offline server.
	private static IEnumerator ConnectToBackend( bool offline )
	{
		if ( !offline )
		{
			if ( forceOfflineAtNextConnectionAttempt )
			{
				offline = true;
			}

			// No assetbundle, no live server
			if ( !AssetBundles.OnlineAssetBundlesLoadedSuccessfully )
			{
				offline = true;
			}
		}

		yield return CoroutineKeeper.Instance().StartCoroutine( ConnectToGameServer( offline ) );

		//if we invalidate the session, we want to recorrect ourselves by going back online
		SessionState postConnectState;
		BackendError postConnectError;
		GetSessionState(out postConnectState, out postConnectError);
		if ( !IsValid() && !offline )
		{
			offline = true;
			yield return CoroutineKeeper.Instance().StartCoroutine( ConnectToGameServer( offline ) );
		}

		// The block is lifted once a connect finishes in a state other than SessionInvalid.
		if ( forceOfflineAtNextConnectionAttempt && (postConnectState != SessionState.SessionInvalid) )
		{
			forceOfflineAtNextConnectionAttempt = false;
		}
	}

	private static IEnumerator LoadAssetBundles()
	{
		AssetBundles.LoadAssetBundles( Singleton<Frontend>.Instance.DownloadingPromptPrefab );

		while( ! AssetBundles.DoneAttemptingToLoadAssetBundles )
		{
			yield return new WaitForEndOfFrame();
		}

		if( !AssetBundles.AssetBundlesLoadedSuccessfully )
		{
			string message = "title_avast";
			string reason = "Your game assets are corrupt! Please download the game again from the Play Store.";
			yield return CoroutineKeeper.Instance().StartCoroutine( AbortApplication( message, reason ) );
		}
	}

	/// <summary>
	/// Keeps the Backend state through the invalidate. If reconnecting does not reach the live
	/// server, the player is logged out without forcing the login prompt.
	/// </summary>
	public static IEnumerator Reauth()
	{
		bool offline = false;
		bool invalidateBackend = false;
		Invalidate(invalidateBackend);
		bool tryToGoOnline = !offline;
		yield return CoroutineKeeper.Instance().StartCoroutine(InitializeBackendConnectivity(tryToGoOnline, null, null));
		bool reauthSuccessful = IsConnectedToLiveBackend();
		if (!reauthSuccessful)
		{
			bool forceReLogin = false;
			Logout(forceReLogin);
		}
		else
		{

			StartGameRefreshLoop();
		}
	}

	private static bool m_firstTimeConnectToGameCenterAttempted = false;
	private static IEnumerator AttemptFirstTimeConnectToGameCenter()
	{
		if (!m_firstTimeConnectToGameCenterAttempted)
		{
			if (!SocialNetworkGameCenter.Instance.Active())
			{
				string cachedAuthenticationToken = string.Empty;
				bool showLoadingUI = false;
				bool implicitLoginAttempt = true;
				yield return CoroutineKeeper.Instance().StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(
					SocialNetwork.Brand.GameCenter, cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, null));
			}
			m_firstTimeConnectToGameCenterAttempted = true;
		}
	}
	private static bool m_firstTimeConnectToGooglePlayAttempted = false;
	private static IEnumerator AttemptFirstTimeConnectToGooglePlay()
	{
		// Skipped unless settings say this is the first Google Play login. Unlike the Game Center
		// version, the flag is recomputed on every call.
		m_firstTimeConnectToGooglePlayAttempted = !PlayerGameSettingsManager.Instance.Settings.IsFirstGooglePlayLogin;
		if (!m_firstTimeConnectToGooglePlayAttempted)
		{
			if (!SocialNetworkGooglePlay.Instance.Active())
			{
				string cachedAuthenticationToken = string.Empty;
				bool showLoadingUI = false;
				bool implicitLoginAttempt = true;
				yield return CoroutineKeeper.Instance().StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(
					SocialNetwork.Brand.GooglePlay, cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, null));
			}
			m_firstTimeConnectToGooglePlayAttempted = true;
		}
	}

	// Connect to the video game server we like
	private static IEnumerator ConnectToGameServer( bool offline )
	{
		// Reset here because HandleAuthResponse sets it when the inventory callback or an error
		// arrives; the wait loop below depends on that.
		InventoryInitializeComplete = false;
		InventoryError = string.Empty;
		string userErrorMessage = string.Empty;

		// Before changing the Server, make sure everything is invalidated and saved
		if ( offline )
		{
			Backend.Connect(Backend.ServerType.Offline);
		}
		else
		{
			Backend.Connect(Backend.ServerType.Live);
		}

		LoadingPrompt LoginLoadingPrompt = UI.Loading("Logging In", "Hold tight while we log you in...");

		SocialNetwork.Brand socialBrand = SocialNetwork.Brand.Unknown;
		AccountId socialNetworkId = null;

		PlayerProfile preFrictionlessProfile =
		DiskCache.Load<PlayerProfile>(PlayerGameSettingsManager.GetPreFrictionlessAccountId(), DiskCache.Category.NotRetainedAfterUpdate);
		bool migrationDataPresent =
		((preFrictionlessProfile != null) && (preFrictionlessProfile.LastPreFrictionlessAuthNetwork != PlayerProfile.PreFrictionlessAuthNetwork.Unknown));

		bool accountMigrationAttemptCompleted = false;

		// Migration is tried only online, when the defines allow it and a cached profile records
		// the old network.
		if (!offline &&
		    OnlineDefines.AccountMigrationDataDefinitions.AllowPreFrictionlessAccountMigration &&
		    migrationDataPresent)
		{
			switch (preFrictionlessProfile.LastPreFrictionlessAuthNetwork)
			{
			case PlayerProfile.PreFrictionlessAuthNetwork.Facebook:
			{
				//if authentication token is not available, we would not have cached a PlayerProfile with the current AccountID, so the
				//migration attempt for this player will be skipped. i.e. no problem.
				if (!string.IsNullOrEmpty(preFrictionlessProfile.LastPreFrictionlessCachedAuthenticationToken))
				{
					if (SocialNetworkFacebook.Instance.Active())
					{
						yield return CoroutineKeeper.Instance().StartCoroutine(SocialNetworkFacebook.Instance.Logout(null));
					}
					string cachedAuthenticationToken = preFrictionlessProfile.LastPreFrictionlessCachedAuthenticationToken;
					bool showLoadingUI = false;
					bool implicitLoginAttempt = true;
					//need a way to get the result
					bool facebookLoginSuccessful = false;
					yield return CoroutineKeeper.Instance().StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(
						SocialNetwork.Brand.Facebook, cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, 
						() => { facebookLoginSuccessful = true; }));
					if(facebookLoginSuccessful)
					{
						socialBrand = SocialNetwork.Brand.Facebook;
						socialNetworkId = SocialNetworkFacebook.Instance.GetAccountId();
						LoginLoadingPrompt.SetBody("Attempting to restore Facebook account info...");
						accountMigrationAttemptCompleted = true;
					}
					else
					{
						accountMigrationAttemptCompleted = false;
					}
				}
				else
				{
					accountMigrationAttemptCompleted = true;
				}
				break;
			}
			case PlayerProfile.PreFrictionlessAuthNetwork.GameCenter:
			{
				if (SocialNetworkGameCenter.Instance.Active())
				{
					socialBrand = SocialNetwork.Brand.GameCenter;
					socialNetworkId = SocialNetworkGameCenter.Instance.GetAccountId();
					accountMigrationAttemptCompleted = true;
					LoginLoadingPrompt.SetBody("Attempting to restore Game Center account info...");
				}
				else
				{
					accountMigrationAttemptCompleted = false;
				}
				break;
			}
			default:
				//this isn't really possible given the first if block above
				accountMigrationAttemptCompleted = true;
				break;
			}
		}

		//delete the cached profile if there is any possible chance that it would be used when we do attempt the migration
		if ((accountMigrationAttemptCompleted == true) && (preFrictionlessProfile != null))
		{
			DiskCache.DeleteCacheFile<PlayerProfile>(PlayerGameSettingsManager.GetPreFrictionlessAccountId(),
			                                         DiskCache.Category.NotRetainedAfterUpdate);
		}

		// We always create a session when connecting to the server, as it will user whatever
		// accountId was last used.
		PlayerProfile cachedProfile = PlayerProfile.LoadCachedProfile();
		BackendPublicProfile profileWithNoCachedGuest = cachedProfile != null ? cachedProfile.Backend : null;

		yield return CoroutineKeeper.Instance().StartCoroutine( Backend.Op.CreateSession(socialBrand, socialNetworkId, SessionId, profileWithNoCachedGuest, true,
		                                                                                 (response) =>
		                                                                                 {
			HandleAuthResponse( response, false, out userErrorMessage );
		}
		));


		// Every path in HandleAuthResponse sets this flag. If the CreateSession callback never
		// runs, this loop never ends.
		while ( !InventoryInitializeComplete )
		{
			yield return new WaitForEndOfFrame();
		}

		LoginLoadingPrompt.Close();

		//need to ensure that the prompt is invalidated, otherwise updatesocialnetwork might cause another one to crop up
		yield return CoroutineKeeper.Instance().StartCoroutine(UI.WaitForPromptToGoAway(LoginLoadingPrompt));

		//Attempt to connect to google play
		if(!offline)
		{
			yield return CoroutineKeeper.Instance().StartCoroutine (AttemptFirstTimeConnectToGooglePlay());
		}

		yield return CoroutineKeeper.Instance().StartCoroutine( UpdateSocialNetworks() );

		yield return CoroutineKeeper.Instance().StartCoroutine( CheckApplicationIntegrity() );

		// An inventory error only escalates the state when online and no login error was already
		// reported.
		if ( !offline && string.IsNullOrEmpty( userErrorMessage ) && !string.IsNullOrEmpty( InventoryError ) )
		{
			userErrorMessage = InventoryError;
			EscalateSessionState( SessionState.SessionInvalid, BackendError.BadRequest );
		}

		if ( !string.IsNullOrEmpty( userErrorMessage ) && Singleton<AobPanelManager>.Instance.GetUISessionState() == GameSession.SessionState.OK && everConnectedOnline)
		{
			Prompt alertPrompt = UI.Alert("title_avast", userErrorMessage);
			yield return CoroutineKeeper.Instance().StartCoroutine(UI.WaitForPromptToGoAway(alertPrompt));
		}
	}

	/// <summary>
	/// Sets AccountCreated only for a player created on the live server. When a profile came back,
	/// InventoryInitializeComplete is set later by the Products callback; on every other path it is
	/// set right away.
	/// </summary>
	public static void HandleAuthResponse(BackendAuthResponse response, bool reAuth, out string userErrorMessage)
	{
		userErrorMessage = null;

		if (response.Success)
		{
			if(response.PlayerCreated && IsConnectingToLiveBackend(response.SessionId, response.Profile))
				AccountCreated = true;

			SessionId = response.SessionId;
			LocalAccountId = response.AccountId;
			MetricsManager.CaptureGameMetrics = response.CaptureGameMetrics;

			//in app purchase starting state to fixup broken profiles if something goes wrong
			if (InAppPurchaseFailureHelper.GetInAppPurchaseFailureState() == true)
			{
				//we set the failure state such that if we see no more backend purchases, then
				//we can return the state to false. otherwise, if we find new purchases during an error
				//we leave the failure state as true.
				int numReceiptUnredeemed = 0;
				// The failure flag stays set while any redeemed product still reports an
				// unredeemed receipt.
				for(int i = 0; i < response.RedeemedProducts.Length; ++i)
				{
					if(response.RedeemedProducts[i].PurchaseError == PurchaseError.ReceiptUnredeemed)
					{
						++numReceiptUnredeemed;
					}
				}
				InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(numReceiptUnredeemed > 0);
			}

			if (response.ProfileRetrievalSuccess)
			{
				PlayerProfile cachedProfile = PlayerProfile.LoadCachedProfile();

				bool needToSetDisplayName = false;
				if (response.PlayerCreated)
				{
					// A new account takes the cached guest's name and avatar unless none is cached
					// or this is a reauth. Otherwise the name is random and the avatar is picked
					// by frame-count parity.
					if ((cachedProfile == null) || (reAuth))	//assume if we're reauthenticating, then our local cache is bad
					{
						response.Profile.DisplayName = PirateNameGenerator.GenerateCompletelyRandomName(PirateNameGenerator.PirateSex.FemaleOrMale);
						response.Profile.AvatarId = new ItemId((UnityEngine.Time.frameCount & 1) == 0 ? "avatar.bloody_mary" : "avatar.captain_biggs");
					}
					else	//otherwise use never delete locally created "guest" data to populate the account
					{
						response.Profile.DisplayName = cachedProfile.Backend.DisplayName;
						response.Profile.AvatarId = (null == cachedProfile.Backend.AvatarId) || string.IsNullOrEmpty(cachedProfile.Backend.AvatarId.ToString()) ? new ItemId((UnityEngine.Time.frameCount & 1) == 0 ? "avatar.bloody_mary" : "avatar.captain_biggs") : cachedProfile.Backend.AvatarId;
					}
					needToSetDisplayName = true;
				}
				//only set if we didn't create an account, and we're just reauthenticating and what we pulled has the same accoundID as the one we cached
				//these are usually the same, but server just changed something about us
				else if ((!reAuth) && (cachedProfile != null) && (cachedProfile.Backend.CertainAccountId == LocalAccountId))
				{
					//if the server's display name doesn't match what we had cached, then defer to what we had cached
					if (response.Profile.DisplayName != cachedProfile.Backend.DisplayName)
					{
						response.Profile.DisplayName = cachedProfile.Backend.DisplayName;
						needToSetDisplayName = true;
					}

					if ((null != cachedProfile.Backend.AvatarId) && (response.Profile.AvatarId != cachedProfile.Backend.AvatarId))
					{
						response.Profile.AvatarId = cachedProfile.Backend.AvatarId;
						needToSetDisplayName = true;
					}

					if (response.Profile.AvatarId.ToString() == string.Empty)
					{
						response.Profile.AvatarId = new ItemId("avatar.captain_biggs");
						needToSetDisplayName = true;
					}
				}
				else if ( !response.Profile.Valid() )
				{
					response.Profile = OfflineBackend.GenerateDefaultBackendPublicProfile();
				}

				InitFromServer(response.Profile);

				//only caches the profile on the local machine if we have a live connection
				if (Backend.Server != Backend.ServerType.Offline)
				{
					PlayerGameSettingsManager.Instance.LastAccountId = LocalAccountId;
					PlayerGameSettingsManager.Instance.Save();
					DiskCache.Store(LocalAccountId, Profile, DiskCache.Category.NotRetainedAfterUpdate);
				}

				if (needToSetDisplayName)
				{
					SetDisplayName(
						delegate(BackendImpl.SetDisplayNameResponse updateDisplayNameResponse)
						{
					});
				}

				OnProfileChangedEvent();

				Dictionary<ItemId, BackendItem> defaultInventory = Profile.Inventory;
				Products.Initialize(defaultInventory,
				                    delegate(BackendError inventoryError)
				{
					// The profile is cached only after the inventory loads without error.
					if(Profile != null && inventoryError == BackendError.None)
					{
						DiskCache.Store(LocalAccountId, Profile, DiskCache.Category.NotRetainedAfterUpdate);
					}
					InventoryError = HttpResponse.GetDefaultTextForError(inventoryError);
					InventoryInitializeComplete = true;

					if(response.PlayerCreated)
					{
						foreach (var avatar in ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefinitionList)
						{
							bool campaignOwned, campaignAvailable, campaignComingSoon, campaignPreOrdered;
							CampaignMatchBuiler.GetCampaignProduct(avatar, out campaignOwned, out campaignAvailable, out campaignComingSoon, out campaignPreOrdered);
							if (campaignOwned)
							{
								if (!ViewedCampaignMapsManager.Instance.ViewedCampaignMapInfo.HasAvatarMapBeenViewed(avatar.DisplayName))
								{
									ViewedCampaignMapsManager.Instance.ViewedCampaignMapInfo.AddNewlyViewedMap(avatar.DisplayName);
									ViewedCampaignMapsManager.Instance.Save();
								}
							}
						}
						NewsManager.Instance.News.ClearBadgeAlerts();
						NewsManager.Instance.Save();
					}
				});
			}
			else
			{
				userErrorMessage = response.ErrorMessage;
				InventoryInitializeComplete = true;
			}

			if (IsValid())
			{
				OnSessionValidEvent();
			}
		}
		else
		{
			userErrorMessage = response.ErrorMessage;
			InventoryInitializeComplete = true;
		}
	}

	/// <summary>
	/// Adds the social network to the account.
	/// </summary>
	/// <param name="socialNetwork">Social network type to be added.</param>
	/// <param name="socialNetworkId">Social network user id to be added.</param>
	/// <param name="socialNetworkToken">Social network token to be added.</param>
	/// <param name="callback">Callback for the response.</param>
	public static IEnumerator AddSocialNetwork(
		SocialNetwork.Brand socialNetwork,
		AccountId socialNetworkId,
		string socialNetworkToken,
		System.Action<BackendImpl.AddSocialNetworkResponse> callback)
	{
		//we need to save the profile - in case anything goes wrong after this, we should have a guest account cached
		DiskCache.Store(LocalAccountId, Profile, DiskCache.Category.NotRetainedAfterUpdate);
		PlayerGameSettingsManager.Instance.Save();

		yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.AddSocialNetwork(socialNetwork, socialNetworkId, socialNetworkToken, SessionId, true,
		(response) =>
		{
			if (callback != null)
			{
				callback(response);
			}
		}));
	}

	/// <summary>
	/// Removes the social network.
	/// </summary>
	/// <param name="socialNetwork">Social network type to be removed.</param>
	/// <param name="socialNetworkId">Social network user id to be removed.</param>
	/// <param name="socialNetworkToken">Social network token to be removed.</param>
	/// <param name="callback">Callback for the response.</param>
	public static IEnumerator RemoveSocialNetwork(
		SocialNetwork.Brand socialNetwork,
		AccountId socialNetworkId,
		string socialNetworkToken,
		System.Action<BackendImpl.RemoveSocialNetworkResponse> callback)
	{
		AccountId noAccount = new AccountId(string.Empty);
		switch (socialNetwork)
		{
		case SocialNetwork.Brand.DallaLio: { Profile.Backend.CertainAccountId = noAccount; break; }
		case SocialNetwork.Brand.Facebook: { Profile.Backend.FacebookAccountId = noAccount; break; }
		case SocialNetwork.Brand.GameCenter: { Profile.Backend.GameCenterAccountId = noAccount; break; }
		case SocialNetwork.Brand.GooglePlay: { Profile.Backend.GooglePlayAccountId = noAccount; break; }
		case SocialNetwork.Brand.WindowsLive: { break; }
		}
		DiskCache.Store(LocalAccountId, Profile, DiskCache.Category.NotRetainedAfterUpdate);
		PlayerGameSettingsManager.Instance.Save();

		yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.RemoveSocialNetwork(socialNetwork, socialNetworkId, socialNetworkToken, SessionId, false,
		(response) =>
		{
			if (callback != null)
			{
				callback(response);
			}
		}));
	}

	/// <summary>
	/// Moves a social network from one account to another when the user
	/// opts to merge a separate device account with an existing social
	/// network account.
	/// </summary>
	public static IEnumerator MoveSocialNetwork
	(
		SocialNetwork.Brand network,
		AccountId networkId,
		string networkToken,
		string associationToken,
		bool fromSession,
		bool blockUntilComplete,
		System.Action<BackendAuthResponse> callback
	)
	{
		yield return CoroutineKeeper.Instance().StartCoroutine
		(
			Backend.Op.MoveSocialNetwork
			(
				network,
				networkId,
				networkToken,
				associationToken,
				fromSession,
				SessionId,
				false,
				(response) =>
			   {
					if (callback != null)
					{
						callback(response);
					}
				}
			)
		);
	}

	/// <summary>
	/// Merges two player accounts. Typically used when merging a device-only
	/// account with an existing social network account.
	/// </summary>
	public static IEnumerator MergePlayers
	(
		string associationToken,
		bool fromSession,
		bool blockUntilComplete,
		System.Action<BackendAuthResponse> callback
	)
	{
		yield return CoroutineKeeper.Instance().StartCoroutine
		(
			Backend.Op.MergePlayers
			(
				associationToken,
				fromSession,
				SessionId,
				false,
				(response) =>
				{
					if (callback != null)
					{
						callback(response);
					}
				}
			)
		);
	}

	/// <summary>
	/// Finds the accounts which made the provided transactions.
	/// </summary>
	public static IEnumerator FindAccountsByTransactions
	(
		string[] transactionIds,
		System.Action<BackendImpl.FindAccountsByTransactionsResponse> callback
	)
	{
		// The callback must not be null here, unlike the methods above.
		yield return CoroutineKeeper.Instance().StartCoroutine
		(
			Backend.Op.FindAccountsByTransactions
			(
				transactionIds,
				SessionId,
				false,
				(response) =>
				{
					callback(response);
				}
			)
		);
	}

	/// <summary>
	/// Gets an association token from the backend.
	/// </summary>
	/// <param name="callback">Associate token pickup proceeds.</param>
	public static IEnumerator GetAssociationToken(
		System.Action<BackendImpl.GetAssociationTokenResponse> callback)
	{
		yield return CoroutineKeeper.Instance().StartCoroutine(
			Backend.Op.GetAssociationToken(
				SessionId,
				true,
				callback));
	}

	/// <summary>
	/// Associates a device with a player using the provided token.
	/// </summary>
	/// <param name="deviceAssociationToken">Token to be used in the association.</param>
	/// <param name="callback">Delegate to invoke when association completes.</param>
	public static IEnumerator AssociateDeviceWithPlayerToken(string deviceAssociationToken, System.Action<BackendAuthResponse> callback)
	{
		yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.AssociateDeviceWithPlayerToken(deviceAssociationToken, SessionId, true,
		delegate(BackendAuthResponse response)
		{
			if (response.Success)
			{
				//give newly linked account all the tutorial stuff
				PlayerGameSettingsManager.Instance.Settings.MarkAllTutorialContentSeen();
				PlayerGameSettingsManager.Instance.Save();
			}
			callback(response);
		}));
	}

	/// <summary>
	/// Associate a device (local account) with a specific player (network account).
	/// </summary>
	public static IEnumerator AssociateDevice(
		string deviceAssociationToken,
		AccountId associatedPlayerId,
		System.Action<BackendAuthResponse> callback)
	{
		yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.AssociateDevice(
		deviceAssociationToken, associatedPlayerId, SessionId, true,
		delegate(BackendAuthResponse response)
		{
			if(response.Success)
			{
				//give newly linked account all the tutorial stuff - this would only register if the player confirmed
				PlayerGameSettingsManager.Instance.Settings.MarkAllTutorialContentSeen();
				PlayerGameSettingsManager.Instance.Save();
			}

			callback(response);
		}));
	}

	public static IEnumerator DisassociateDevice(System.Action<BackendAuthResponse> callback)
	{
		yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.DisassociateDevice(SessionId, true,
	   delegate(BackendAuthResponse response)
		{
			callback(response);
		}));
	}

	public static IEnumerator UpdateSocialNetworks()
	{
		if (s_playerProfile != null)
		{
			string cachedAuthenticationToken = string.Empty;
			bool showLoadingUI = false;
			bool implicitLoginAttempt = false;

			if (s_playerProfile.Backend.FacebookAccountId != null &&
				!SocialNetworkFacebook.Instance.Active())
			{
				yield return CoroutineKeeper.Instance().StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(
					SocialNetwork.Brand.Facebook, cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, null));
			}

			if (null != s_playerProfile.Backend.GameCenterAccountId &&
				!SocialNetworkGameCenter.Instance.Active())
			{
				yield return CoroutineKeeper.Instance().StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(
					SocialNetwork.Brand.GameCenter, cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, null));
			}

			if (null != s_playerProfile.Backend.GooglePlayAccountId &&
				!SocialNetworkGooglePlay.Instance.Active())
			{
				yield return CoroutineKeeper.Instance().StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(
					SocialNetwork.Brand.GooglePlay, cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, delegate
				{
					PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = true;
					PlayerGameSettingsManager.Instance.Save();
					SocialNetworkGooglePlay.Instance.UpdateAchievements();
				}));
			}
		}
	}

	/// <summary>
	/// The name sent is the one already on the profile, so set Profile.Backend.DisplayName before
	/// calling.
	/// </summary>
	public static void SetDisplayName(System.Action<BackendImpl.SetDisplayNameResponse> callback)
	{
		//we need to save the profile - in case anything goes wrong after this, we should have a guest account cached
		DiskCache.Store(LocalAccountId, Profile, DiskCache.Category.NotRetainedAfterUpdate);
		PlayerGameSettingsManager.Instance.Save();

		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.SetDisplayName(Profile.Backend.DisplayName, SessionId, false,
		(response) =>
		{
			if (callback != null)
			{
				callback(response);
			}
		}));
	}

	/// <summary>
	/// An unchanged config completes at once with a success response and no server call; in that
	/// case callback must not be null.
	/// </summary>
	public static void UpdateDeckConfig(AvatarDefinition avatarDefinition, DeckConfig deckConfig, System.Action<BackendImpl.UpdateDeckConfigResponse> callback)
	{
		DeckConfig originalDeckConfig = Profile.GetDeckConfigForAvatar(avatarDefinition);
		bool shouldUpdateDeckConfig = !originalDeckConfig.Equals(deckConfig);

		// Update Profile's DeckConfig
		if (shouldUpdateDeckConfig)
		{
			Profile.UpdateDeckConfig(avatarDefinition.Id, deckConfig);
		}
		else
		{
			// Since nothing has changed, the callback will still proceed.
			callback(new BackendImpl.UpdateDeckConfigResponse(string.Empty, BackendError.None));
			return;
		}

		// Send the DeckConfig to the server for syncing
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.UpdateDeckConfig(avatarDefinition.Id, deckConfig, SessionId, false,
			(response) =>
			{
				if (callback != null)
				{
					callback(response);
				}
			}));
	}

	/// <summary>
	/// Builds the displayed match list by repeatedly pulling matching headers out of a working
	/// copy, so each header lands in the first bucket whose test it passes and never appears twice.
	/// Bucket order decides screen order; within a bucket the order comes from the sort direction.
	/// A null or empty input returns a new empty list rather than null.
	/// </summary>
	private static List<BackendGameHeader> FilterAndSortGames(BackendGameHeader[] gameList)
	{
		if ((gameList == null) || (gameList.Length < 1))
		{
			return new List<BackendGameHeader>();
		}

		List<BackendGameHeader> unsortedGameList = new List<BackendGameHeader>(gameList);
		List<BackendGameHeader> sortedGameList = new List<BackendGameHeader>();

		Func<Func<BackendGameHeader, bool>, bool, List<BackendGameHeader>> testAndOrderByCreationDate =
		delegate(Func<BackendGameHeader, bool> test, bool doSortAscending)
		{
			// Create a list of all games that pass the test
			List<BackendGameHeader> filteredList = new List<BackendGameHeader>();
			// Walks backwards so RemoveAt does not shift the indices still to be visited.
			for (int gameIndex = unsortedGameList.Count - 1; gameIndex >= 0; --gameIndex)
			{
				if (test(unsortedGameList[gameIndex]))
				{
					filteredList.Add(unsortedGameList[gameIndex]);
					unsortedGameList.RemoveAt(gameIndex);
				}
			}

			// Sort the list
			filteredList.Sort(
				delegate(BackendGameHeader a, BackendGameHeader b)
				{
					if (doSortAscending)
					{
						return DateTimeOffset.Compare(a.LastUpdateTimestamp, b.LastUpdateTimestamp);
					}
					return DateTimeOffset.Compare(b.LastUpdateTimestamp, a.LastUpdateTimestamp);
				});
			return filteredList;
		};

		//sort list
		//however, if the game is local, and not our turn, then we want to send game to the bottom of the list
		//then items are added using AddRange, and the sorted list inherits the order from the last added item
		const bool orderAscending = true;
		const bool orderDescending = false;

		//remove declined games from the clientside list
		testAndOrderByCreationDate(header =>  header.GetDisplayStatus(GameSession.LocalAccountId) == BackendGameStatus.Declined, orderDescending);

		//the three lists below will be at the top of the game list in the specific order
		sortedGameList.AddRange( testAndOrderByCreationDate(header => header.GetDisplayStatus( GameSession.LocalAccountId ) == BackendGameStatus.Open &&
			header.PendingChallenge && !header.IsChallengerLocal, orderAscending) );
		// Surrenders the local player still has to acknowledge come next; this test reads
		// GameStatus rather than the display status used by the other buckets.
		sortedGameList.AddRange( testAndOrderByCreationDate(header => header.GameStatus == BackendGameStatus.Surrendered &&
			header.NeedsToAcknowledge( GameSession.LocalAccountId ), orderAscending) );
		// Games where it is the local player's turn, oldest first, so the game that has waited
		// longest is played next.
		sortedGameList.AddRange(testAndOrderByCreationDate(header => header.GetDisplayStatus(GameSession.LocalAccountId) == BackendGameStatus.Open && !header.PendingChallenge && header.IsAccountTurnActive(LocalAccountId),
			orderAscending));

		//show rest of the active games in whatever
		sortedGameList.AddRange(testAndOrderByCreationDate(header => header.GetDisplayStatus(GameSession.LocalAccountId) == BackendGameStatus.Open && !header.PendingChallenge,
			orderDescending));
		sortedGameList.AddRange(testAndOrderByCreationDate(header => header.GetDisplayStatus( GameSession.LocalAccountId ) == BackendGameStatus.Open &&
			header.PendingChallenge && header.IsChallengerLocal, orderDescending) );

		//ranked match that is in "limbo" because you don't know what the opponent avatar is
		sortedGameList.AddRange(testAndOrderByCreationDate(header => header.GetDisplayStatus(LocalAccountId) == BackendGameStatus.WaitingForRankedMatch,
			orderDescending));

		//all the game over junk
		sortedGameList.AddRange(testAndOrderByCreationDate(header => true, orderDescending));

		//remove unnecessary games that don't require acknowledgment - i.e. you don't care that you won, but win needs acknowledgment is different
		const int maxNumOfEndedGamesToShow = 5;
		int firstEndedGame = -1;

		// Finds the first ended or surrendered game. It assumes all such games sit together at the
		// tail, which holds only if no earlier bucket yields an ended game apart from the
		// acknowledgement bucket.
		for ( int i = 0; i < sortedGameList.Count; i++ )
		{
			BackendGameStatus status = sortedGameList[i].GetDisplayStatus(GameSession.LocalAccountId);
			if ( status == BackendGameStatus.Ended || status == BackendGameStatus.Surrendered )
			{
				firstEndedGame = i;
				break;
			}
		}

		// When no ended game is found firstEndedGame is -1, so this count is Count + 1 and means
		// nothing; the -1 check on the next line keeps it from being used. Example: 12 games with
		// the first ended one at index 4 gives 8 ended games, and RemoveRange(9, 3) keeps 5 of
		// them.
		int numEndedGames = sortedGameList.Count - firstEndedGame;
		if ( firstEndedGame != -1 && numEndedGames > maxNumOfEndedGamesToShow)
		{
			sortedGameList.RemoveRange( firstEndedGame + maxNumOfEndedGamesToShow, numEndedGames - maxNumOfEndedGamesToShow );
		}

		return sortedGameList;
	}

	public static IEnumerator GetGameListAvailable(bool blockUntilComplete, System.Action<bool, BackendError> handler)
	{
		yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.GetGameListAvailable(SessionId, blockUntilComplete,
        (response) =>
		{
			// When new data is available, setting LastGameListTime to MinValue marks the cached
			// list as stale.
			if(response.Available)
			{
				LastGameListTime = DateTimeOffset.MinValue;
			}
			handler(response.Available, response.Error);
		}));

		yield break;
	}

	/// <summary>
	/// Populates the list of games the user is participating in.
	/// </summary>
	/// <param name="handler">Callback for the response.</param>
	public static IEnumerator GetGameList(bool ignoreError, bool blockUntilComplete, System.Action<BackendGames> handler)
	{
		if (IsValid())
		{
			yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.GetGameList(SessionId, ignoreError, blockUntilComplete,
			(response) =>
			{
				if (response.Success)
				{
					GameList.Clear();
					ChallengeList.Clear();

					//special case for ladder games
					//i.e. create a game at time of instantiation

					if (response.FoundLadderMatch != null)
					{
						CreateGame(response.FoundLadderMatch.LadderRequests, true,
						(error) =>
						{
						});
					}

					GameList = FilterAndSortGames(response.GamesInProgress);

					ChallengeList.AddRange(response.Challenges);

					LastGameListTime = DateTimeOffset.UtcNow;
				}

				handler(response);
			}));
		}
	}

	/*
	 * INTERFACE METHODS
	 */
	public static void CreateLadderGame(BackendGameType gameType, System.Action<BackendGameError> handler)
	{
		BackendPlayer creatorModel = CreateBackendPlayerFromProfile();
		creatorModel.Seed = BackendGameHeader.GetSeed();
		creatorModel.ShuffleVersion = BackendGameHeader.BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION;

		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.FindLadderMatch(creatorModel, gameType, SessionId, false, 
		delegate(BackendLadderMatch response) 
		{
			//this next line just says that the API call worked, not that we've actually found anything
			if (response.Success)
			{
				LastGameListTime = DateTimeOffset.MinValue;
				
				//will only get the ladder requests if we've actually created something
				if (response.Found)
				{
					CreateGame(response.LadderRequests, false, handler);
				}
				//otherwise, we have to treat it like a timeout error, and stay on the waiting for match screen
				else
				{
					//for now, only one error is reported here, 
					BackendGameError error = new BackendGameError(response, response.Error, response.Reason, true);

					handler(error);
				}
			}
			//something went wrong here we should handle 
			else
			{
				//for now, make it seem like an error that we need to handle anywhere
				BackendGameError error = new BackendGameError(response, response.Error, response.Reason, false);
				handler(error);
			}	
		}));		
	}
	
	public static void RemoveLadderRequest(LadderRequestId ladderRequestId, System.Action<BackendRemoveLadderMatchResponse> handler)
	{
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.RemoveLadderMatch(ladderRequestId, SessionId, false,
		delegate(BackendRemoveLadderMatchResponse response)
		{
			handler(response);
		}));
	}

	public static void CreateGame(LadderRequestId[] ladderRequests, bool justCreateDontLaunch, System.Action<BackendGameError> handler)
	{
		// Reseeds Unity's global random generator from the clock so GetRandomPlayable picks a
		// different map each time. This changes random state for every other user of
		// UnityEngine.Random.
		UnityEngine.Random.seed = DateTimeOffset.UtcNow.Ticks.GetHashCode();
		MapId mapId = SceneLoader.GetRandomPlayable();
		
		// The game seed is fixed, so every game made here shares one GameDefinition seed;
		// per-player shuffles come from the BackendPlayer seeds set elsewhere.
		int gameSeed = 12;
		GameDefinition gameDef = new GameDefinition(gameSeed, mapId, new GameId(string.Empty), -1, null);
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.CreateGame(ladderRequests, mapId, gameSeed, gameDef, new BackendAchievementProgress(), SessionId, false,
		(BackendGameResponse createGameResponse) =>
		{
			// Success only means the call went through; Outcome must also be "OK" before the new
			// header is merged into the list.
			if (createGameResponse.Success && createGameResponse.Outcome == "OK")
			{
				HandleSuccessfulUpdate(createGameResponse);

				bool isAccountTurn = createGameResponse.GameHeader.IsAccountTurnActive(LocalAccountId);
				// Only the player whose turn it is moves straight into the game. The other side
				// learns of the game from the game list, and ladder games found during a list
				// refresh pass justCreateDontLaunch so the scene is not changed under the player.
				if (!justCreateDontLaunch && isAccountTurn)
				{
					if(createGameResponse.GameHeader.GameType == BackendGameType.TimedAsync)
					{
						// Timed games need the socket connection open before the scene loads.
						// HandleSuccessfulUpdate closes it again once the game ends.
						CreatePersistentConnection(GameSession.SessionId);
					}

					SceneLoader.LaunchGame( new GameDataBundle( gameDef, createGameResponse.GameHeader, GameModeEnum.RankedMatch ) );
				}
				
				BackendGameError noError = new BackendGameError(createGameResponse, createGameResponse.Error, BackendGameError.ErrorReason.None.ToString());
				handler(noError);
			}
			else
			{
				BackendGameError error = new BackendGameError(createGameResponse, createGameResponse.Error, createGameResponse.Outcome);
				handler(error);
			}
		}));
	}

	private static void OnPersistentServerMessage(Socket socket, Packet packet, params object[] args)
	{
	}

	/// <summary>
	/// Replaces the manager field without closing an earlier one. The session id is sent as the
	/// first message.
	/// </summary>
	public static void CreatePersistentConnection(SessionId sessionId)
	{
		string addressString = string.Format(kPersistentConnectionAddress, OnlineDefines.LiveSyncServerAddress);
		m_socketIoManager = new SocketManager(new Uri(addressString));
		m_socketIoManager.Socket.On(kFromServerMessage, OnPersistentServerMessage);
		
		string sessionIdMessage = string.Format(kSessionMessage, sessionId);
		EmitMessageToServer(sessionIdMessage);
	}

	public static void DisconnectPersistentConnection()
	{
		if(m_socketIoManager != null)
		{
			m_socketIoManager.Close();
			m_socketIoManager = null;
		}
	}

	/// <summary>
	/// Throws if no persistent connection has been created.
	/// </summary>
	public static void EmitMessageToServer(string message)
	{
		m_socketIoManager.Socket.Emit(kToServerMessage, message);
	}

	public static void NudgeOpponent(BackendPlayer opponent, System.Action<BackendImpl.NudgeOpponentResponse> handler)
	{
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.NudgeOpponent(opponent, SessionId, false,  
		delegate(BackendImpl.NudgeOpponentResponse nudgeOpponentResponse)
		{
			handler(nudgeOpponentResponse);
		}));
	}

	public static void CreateChallenge(BackendPlayer opponent, BackendGameType gameType, bool isFriendChallenge, Action<BackendGameError> handler)
	{
		BackendPlayer challengerPlayer = CreateBackendPlayerFromProfile();
		challengerPlayer.Seed = BackendGameHeader.GetSeed();
		challengerPlayer.ShuffleVersion = BackendGameHeader.BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION;

		opponent.Seed = BackendGameHeader.GetSeed();
		opponent.ShuffleVersion = BackendGameHeader.BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION;


		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.CreateChallenge(opponent, challengerPlayer, gameType, isFriendChallenge, SessionId, false, 
		(createChallengeResponse) =>
		{
			BackendGameError result = new BackendGameError(createChallengeResponse, createChallengeResponse.Error, createChallengeResponse.Reason, false, isFriendChallenge);
			handler(result);
		}));
	}
	
	public static void UpdateGame(GameDefinition gameDefinition, BackendGameHeader gameHeader, BackendPlayer latestLocalPlayerData, BackendGameStatus status, BackendAchievementProgress achievementProgress, Action<BackendGameResponse> callback)
	{
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.UpdateGame(gameDefinition, gameHeader, latestLocalPlayerData, status, achievementProgress, SessionId, false, 
		(updateResponse) =>
		{
			if(updateResponse.Success)
			{
				HandleSuccessfulUpdate(updateResponse);
			}

			callback(updateResponse);
		}));
	}

	public static void SurrenderGame(GameId gameId, BackendAchievementProgress achievementProgress, Action<BackendGameResponse> callback)
	{
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.SurrenderGame(gameId, achievementProgress, SessionId, false,
		(BackendGameResponse surrenderResponse) =>
		{
			if(surrenderResponse.Success)
			{
				HandleSuccessfulUpdate(surrenderResponse);
			}

			callback(surrenderResponse);
		}));
	}

	private static void HandleSuccessfulUpdate(BackendGameResponse updateResponse)
	{
		// Removes the stale header for this game before adding the new one. Breaking right after
		// Remove is what keeps the foreach from failing on a list changed during enumeration.
		foreach(BackendGameHeader game in GameList)
		{
			if(game.GameId == updateResponse.GameHeader.GameId)
			{
				GameList.Remove(game);
				break;
			}
		}
		
		GameList.Add(updateResponse.GameHeader);
		// Re-sorts the whole list because the game's new status may move it to another bucket or
		// drop it among the trimmed ended games.
		GameList = FilterAndSortGames(GameList.ToArray());
		
		// Record the time of our last GameList update.
		LastGameListTime = DateTimeOffset.UtcNow;
		
		if(updateResponse.AchievementRewards != null)
		{
			ProcessAchievementRewards(updateResponse.AchievementRewards);
		}

		BackendGameStatus accountStatus = updateResponse.GameHeader.GetDisplayStatus(LocalAccountId);
		if(accountStatus == BackendGameStatus.Ended || accountStatus == BackendGameStatus.Surrendered)
		{
			if(updateResponse.GameHeader.GameType == BackendGameType.TimedAsync)
			{
				DisconnectPersistentConnection();
			}

			// The score is reported only when Game Center is active. On Android this same branch
			// sends the score to the Google Play board when Play Games is the active social
			// platform.
			if(SocialNetworkGameCenter.Instance.Active() && updateResponse.GameHeader.Results != null)
			{
				BackendRedeemGameResponse.PlayerResults playerResults;
				if(updateResponse.GameHeader.Results.PlayerResultValues.TryGetValue(LocalAccountId, out playerResults))
				{
					long skillScore = playerResults.FinishSkillPoints;
					if(UnityEngine.Social.Active is GooglePlayGames.PlayGamesPlatform)
					{
						UnityEngine.Social.ReportScore(skillScore, kGooglePlayGlobalLeaderboardName, success => {});
					}
					else
					{
						UnityEngine.Social.ReportScore(skillScore, kGameCenterGlobalLeaderboardName, success => {});
					}
				}
			}
		}
	}

	public static void AcceptChallenge(BackendGameHeader gameHeader, Action<BackendGameError, bool> callback)
	{
		BackendPlayer challengedPlayer = CreateBackendPlayerFromProfile();
		challengedPlayer.ShuffleVersion = BackendGameHeader.BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION;
		
		// Find returns null when the challenge is not in ChallengeList, and the ChallengeId read
		// below then throws.
		BackendChallenge backendChallenge = ChallengeList.Find(cl => cl.GameHeader.GameId == gameHeader.GameId);
		
		UnityEngine.Random.seed = DateTimeOffset.UtcNow.Ticks.GetHashCode();

		//just map directly for now
		MapId mapId = SceneLoader.GetRandomPlayable();
		
		int gameSeed = 12;
		GameDefinition gameDef = new GameDefinition(gameSeed, mapId, new GameId(string.Empty), -1, null);

		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.AcceptChallenge(backendChallenge.ChallengeId, challengedPlayer, mapId, gameSeed, gameDef, new BackendAchievementProgress(), SessionId, false, 
		(BackendGameResponse acceptChallengeResponse) =>
		{
			if(acceptChallengeResponse.Success && acceptChallengeResponse.Outcome == "OK")
			{
				HandleSuccessfulUpdate(acceptChallengeResponse);
				SceneLoader.LaunchGame( new GameDataBundle( gameDef, acceptChallengeResponse.GameHeader, GameModeEnum.FriendMatch ) );
				
				BackendGameError noError = new BackendGameError(acceptChallengeResponse, acceptChallengeResponse.Error, BackendGameError.ErrorReason.None.ToString());
				callback(noError, false);
			}
			else
			{
				// The caller is told separately when the challenge was already declined so it can
				// drop it.
				bool alreadyDeclined = "AlreadyDeclined" == acceptChallengeResponse.Outcome;
				BackendGameError error = new BackendGameError(acceptChallengeResponse, acceptChallengeResponse.Error, acceptChallengeResponse.Outcome);
				callback(error, alreadyDeclined);
			}
		}));
	}

	public static void DeclineChallenge(BackendGameHeader gameHeader, Action<bool, string> callback)
	{
		BackendChallenge backendChallenge = ChallengeList.Find(cl => cl.GameHeader.GameId == gameHeader.GameId);
		
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.DeclineChallenge(backendChallenge.ChallengeId, SessionId, false,
		delegate(BackendDeclineChallengeResponse response)
		{
			if (response.Success)
			{
				callback(response.Declined, response.Reason);
			}
			else
			{
				callback(false, response.Reason);
			}
			return;
		}));
	}

	/// <summary>
	/// Updates the player's achievements.
	/// </summary>
	/// <param name="callback">Callback for the response.</param>
	public static void UpdateAchievements(Action callback)
	{
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.UpdateAchievements(SessionId, Profile.Backend.Counters, Achievements.UnreportedProgress, false,
			(response) =>
			{
				if (response.Success)
				{
					ProcessAchievementRewards(response);
				}

				if (callback != null)
				{
					callback();
				}
			}));
	}

	/// <summary>
	/// Clear runs after ShowAchievements, so shown achievements are not reported again on the next
	/// update.
	/// </summary>
	public static void ProcessAchievementRewards(BackendAchievementRewards rewards)
	{
		Profile.InitFromServer(rewards.MyProfile);
		
		if( rewards.Achievements != null )
		{
			foreach(BackendAchievementRewards.EarnedAchievement earnedAchievement in rewards.Achievements)
			{
				Achievements.SetEarned(earnedAchievement);
			}
			Achievements.ShowAchievements();
		}

		Achievements.Clear();
		
		OnProfileChangedEvent();
	}

	public static void ReceiveRemoteNotification(IDictionary notification)
	{
		if( IsValid() )
		{
			CoroutineKeeper.Instance().StartCoroutine(Backend.Op.ClearNotifications(SessionId, false, (response) =>
			{
				if( !response.Success )
				{
					Debug.LogError("Error - ClearNotifications returned with a failure.");
				}
			}));
		}
	}

	public static void GetLeaderboard(System.Action<BackendLeaderboard> handler)
	{
		CoroutineKeeper.Instance().StartCoroutine(Backend.Op.GetLeaderboard(SessionId, false,
		delegate(BackendLeaderboard response)
		{
			handler(response);
		}));
	}

	public static void StartOnlineDefinesUpdateLoop()
	{
		OnlineDefinesUpdateCoroutineKeeper.StopAllCoroutines();
		OnlineDefinesUpdateCoroutineKeeper.StartCoroutine(UpdateOnlineDefines());
		OnlineDefinesUpdateCoroutineKeeper.StartCoroutine(UpdateAssetBundles());
	}

	private static IEnumerator UpdateOnlineDefines()
	{
		while (true)
		{
			yield return CoroutineKeeper.Instance().StartCoroutine
			(
				OnlineDefines.Download(null)
			);

			yield return new WaitForSeconds(OnlineDefines.AppDataDefinitions.OnlineDefinesPollIntervalSeconds);
		}
	}

	private static IEnumerator UpdateAssetBundles()
	{
		while (true)
		{
			if (AssetBundles.OnlineAssetBundlesLoadedSuccessfully)
			{
				bool shouldGetLatestAssetBundles = false;
				yield return CoroutineKeeper.Instance().StartCoroutine
				(
					AssetBundles.ShouldGetLatestAssetBundles
					(
						result =>
						{
							shouldGetLatestAssetBundles = result;
						}
					)
				);

				if (AssetBundles.OnlineAssetBundlesLoadedSuccessfully &&
					shouldGetLatestAssetBundles)
				{
					// Newer online bundles force a full reset and a reload of the frontend, which
					// ends the session.
					Invalidate();
					AssetBundles.Invalidate();
					SceneLoader.LoadFrontend(Frontend.PanelTypes.None);
				}
			}

			yield return new WaitForSeconds(OnlineDefines.AppDataDefinitions.AssetBundleUpdateIntervalSeconds);
		}
	}

	public static bool IsConnectedToLiveBackend()
	{
		return  Backend.Server == Backend.ServerType.Live && IsInternetAvailable() && IsValid();
	}

	/// <summary>
	/// Used during login before SessionId and the profile are set, so it checks the given values
	/// rather than IsValid.
	/// </summary>
	public static bool IsConnectingToLiveBackend(SessionId sessionId, BackendPublicProfile profile)
	{
		return  Backend.Server == Backend.ServerType.Live && IsInternetAvailable() && (!AlphanumericIdentifier.IsNullOrEmpty(sessionId)) && (null != profile);
	}

	/// <summary>
	/// Determines whether you are connected to the persistent server.
	/// </summary>
	/// <returns><c>true</c> if you are currently connected to the persistent server; otherwise, <c>false</c>.</returns>
	public static bool IsConnectedToPersistentServer()
	{
		return (m_socketIoManager != null) && (m_socketIoManager.State == SocketManager.States.Open);
	}
	
	/// <summary>
	/// Determines if we are online and able to make API calls to the server.
	/// </summary>
	/// <param name="callIfOnline">Call if online.</param>
	/// <param name="callIfOffline">Call if is not online.</param>
	/// <param name="showConnectionPromptIfOffline">If set to <c>true</c> show connection prompt if offline.</param>
	public static void IfOnline(System.Action callIfOnline, System.Action callIfOffline, bool showConnectionPromptIfOffline)
	{
		if (callIfOnline == null) { callIfOnline = delegate() { }; }
		if (callIfOffline == null) { callIfOffline = delegate() { }; }

		if (IsConnectedToLiveBackend())
		{
			callIfOnline();
			return;
		}

		if (showConnectionPromptIfOffline)
		{
			if (IsInternetAvailable())
			{
				UI.AlertConfirmCancel(
					"Avast!",
					"Ye must be online to do this. Log in now?",
					"Log in",
					"Cancel",
					delegate(bool choice)
				{
					if (choice)
					{
						if (!Singleton<Frontend>.Initialized())
						{
							//Show the OU Dialog

							UI.AlertConfirmCancel(
								"Are ye sure?",
								"Logging in will return you to the Main Menu. Your game can be resumed at any time from the Games List.",
								"Log in",
								"Cancel",
								delegate(bool nextchoice)
							{
								if (nextchoice)
								{
									GameSession.Invalidate();
									Frontend.PromptUserToLogin = true;
									SceneLoader.LoadFrontend(Frontend.PanelTypes.None);
								}
								else
								{
									callIfOffline();
								}
							}
							);
						}
						else
						{
							ShowLoginUI(callIfOnline, callIfOffline);
						}
					}
					else
					{
						callIfOffline();
					}
				}
				);
			}
			else
			{
				UI.Alert("Arrrg!", "Ye must be connected to the Internet to do this.");
				callIfOffline();
			}
		}
		else
		{
			callIfOffline();
		}
	}


	public static void AwardProduct(ProductId productId, int quantity, VirtualCurrency costType, System.Action<BackendPurchaseResponse> onSuccess, System.Action onFail = null)
	{
		if(onSuccess == null)
			onSuccess = delegate{};
		if(onFail == null)
			onFail = delegate{};

		System.Action AwardBuyProduct = delegate
		{
			// Attempt to award the users the product.
			GameSession.Products.AwardPurchase( productId, quantity, costType, delegate(BackendPurchaseResponse purchaseResult)
			{
				if (purchaseResult.Success)
				{
					onSuccess(purchaseResult);
				}
				else
				{
					onFail();
				}
			});
		};

		if(IsConnectedToLiveBackend())
		{
			AwardBuyProduct();
		}
		else
		{
			GameSession.IfOnline(delegate{ AwardBuyProduct(); }, onFail, true);
		}
	}

	public static void Purchase(ProductId productId, int quantity, VirtualCurrency costType, System.Action<BackendPurchaseResponse> onSuccess, System.Action onAdditionalStepsNeeded)
	{
		Purchase(productId, quantity, costType, onSuccess, onAdditionalStepsNeeded, "T_STORE_CONFIRM_PURCHASE_TITLE", LocalizationManager.Instance.GetString("T_STORE_CONFIRM_PURCHASE_BODY"), "T_STORE_PURCHASING_LOADING");
	}

	/// <summary>
	/// The price is read when this is called and shown in the confirmation. On the offline path the
	/// purchase continues only if the price is unchanged after reconnecting; otherwise nothing
	/// further is called.
	/// </summary>
	public static void Purchase(ProductId productId, int quantity, VirtualCurrency costType, System.Action<BackendPurchaseResponse> onSuccess, System.Action onAdditionalStepsNeeded, string purchaseTitle, string purchaseBody, string purchaseLoading)
	{
		if(onSuccess == null)
			onSuccess = delegate{};
		if(onAdditionalStepsNeeded == null)
			onAdditionalStepsNeeded = delegate{};

		System.Func<int> GetPrice = delegate
		{
			int price = 0;
			if(costType == VirtualCurrency.recipe)
			{
				price = GameSession.Products.GetRecipeGoldCostForProduct(productId);
			}
			else
			{
				BackendProduct product = GameSession.Products.FindProduct(productId);
				price = costType == VirtualCurrency.gem ? product.GemCost : product.GoldCost;
			}
			return price;
		};

		int oldPrice = GetPrice();

		//this is just a local price check to avoid an obvious std::exception
		System.Action CheckRequirementsAndBuy = delegate
		{
			// Get the purchase with the provided ProductId.
			BackendProduct cachedPurchase = GameSession.Products.FindProduct(productId);
			string purchaseDisplayValue = kRandomProductValue;

			//if the player is trying to buy a recipe, we can mask/hide the recipe in the button and downstream
			if (cachedPurchase == null && costType == VirtualCurrency.recipe)
			{
				cachedPurchase = GameSession.Products.GetRecipeResultantProduct( productId );
			}

			if (cachedPurchase != null)
			{
				purchaseDisplayValue = cachedPurchase.Name;
			}

			if(costType == VirtualCurrency.recipe)
			{
				// Check to see if the user has enough Gold
				if (GameSession.Profile.Backend.Gold < oldPrice)
				{
					UI.Alert(
						"Avast!",
						"You don't have enough gold for that! Play more games to earn more gold.");
					return;
				}
			}
			else
			{
				System.Collections.Generic.IEnumerable<IProductRestriction> failedRestrictions = null;
				// Check to see if the user meets the requirements.
				if(!cachedPurchase.Restrictions.MeetsRestrictions(out failedRestrictions))
				{
					// If not, alert the user that they cannot currently purchase this item.
					UI.Alert(
						"Avast!",
						string.Join(" ", failedRestrictions.Select(restriciton => restriciton.GetPrettyPrintString()).ToArray())
						);
					return;
				}

				// Checke to see if the user meets the cost requirement.
				if(!GameSession.Products.CanUserAffordProduct(cachedPurchase, costType))
				{
					VirtualCurrency settableCurrency = costType;

					if( GameSession.Products.CanUserAffordProductWithAnyCurrency( cachedPurchase, ref settableCurrency ) )
					{
						UI.Alert(
							"Avast!",
							"You cannot afford that product. Try purchasing it using " + ( ( settableCurrency == VirtualCurrency.gem ) ? "gems" : "gold" ) + " instead.");
					}
					else if( costType == VirtualCurrency.gem )
					{
						UI.AlertConfirmCancel(
							"Avast!",
							"You cannot afford that! Would you like to get more gems?",
							"Buy Gems",
							"Cancel",
							delegate(bool confirmed)
							{
								if (confirmed)
								{
									StorePanel.CreateCurrencyPanel();
								}
							}
						);
					}
					else
					{
						UI.Alert(
							"Avast!",
							"You don't have enough gold for that! Play more games to earn more gold.");
					}
					return;
				}
			}

			//final confirmation before purchase
			UI.AlertConfirmCancel(
				purchaseTitle,
				purchaseBody + " " + LocalizationManager.Instance.GetString(purchaseDisplayValue) + " for " + oldPrice + (costType == VirtualCurrency.gem ? " gems?" : " gold?"),
				"Buy",
				"Cancel",
				delegate(bool confirmed)
				{
					if (confirmed)
					{
						GameSession.Products.Purchase( productId, quantity, costType,
				delegate (BackendPurchaseResponse purchaseResult)
						{
							if (purchaseResult.Success)
							{
								onSuccess(purchaseResult);
							}
							else if ( purchaseResult.PurchaseError != PurchaseError.None )
							{
								// Ensure we deal with purchases errors first.
								UI.Alert("title_avast", Backend.ParseBackendPurchaseError(BackendError.None, purchaseResult.PurchaseError));
							}
							else if( purchaseResult.Error == BackendError.None )
							{
								UI.Alert("title_avast", purchaseResult.ErrorMessage);
							}
						}, purchaseLoading);
					}
				});
		};

		//normally, if we're online already, we'll take this step, which does a local check
		//and then a final confirmation before purchase state
		if(IsConnectedToLiveBackend())
		{
			CheckRequirementsAndBuy();
		}
		else
		{
			GameSession.IfOnline(delegate
			{
				//in case this is stale, pull it again and try to confirm connectivity again
				if (oldPrice == GetPrice())
				{
					CheckRequirementsAndBuy();
				}

			}, onAdditionalStepsNeeded, true);
		}
	}

	public static void ShowLoginUI(System.Action callIfOnline, System.Action callIfOffline)
	{
		Invalidate();
		bool tryToGoOnline = true;
		CoroutineKeeper.Instance().StartCoroutine (InitializeBackendConnectivity(tryToGoOnline, callIfOnline, callIfOffline) );
	}

	public static BackendPlayer CreateBackendPlayerFromProfile()
	{
		return new BackendPlayer(
			LocalAccountId,
			Profile.Backend.DisplayName,
			Profile.ActiveDeckConfig,
			Profile.Backend.AvatarId,
			Profile.Backend.AvatarLevel,
			0, 0, 0, //score, realtime, turn
			BackendPlayer.AIType.None, //type
			0, //deck seed
			Profile.Backend.League,
			Profile.Backend.SkillPoints,
			Profile.Backend.Wins,
			Profile.Backend.Losses);
	}

	public static void CheckPlayerProgression(Action callback = null)
	{
		if(Singleton<AchievementNotificationManager>.Initialized())
		{
			Singleton<AchievementNotificationManager>.Instance.KickOffAchievementLoop();
		}

		Achievements.ShowAchievements();
	}

	public static bool DoesPlayerNeedStoreTutorial()
	{
		if(Profile != null)
		{
			BackendItem flagItem = null;
			Profile.Inventory.TryGetValue(new ItemId("flag.store_tutorial_completion_pack"), out flagItem);
			
			// A missing flag or a count below 1 means the tutorial is needed. With no profile it
			// returns false.
			return (flagItem == null || flagItem.Count < 1);
		}
		
		return false;
	}
	
	public static bool DoesPlayerNeedCraftTutorial()
	{
		if(Profile != null)
		{
			BackendItem flagItem = null;
			Profile.Inventory.TryGetValue(new ItemId("flag.craft_tutorial_completion_pack"), out flagItem);
			
			return (flagItem == null || flagItem.Count < 1);
		}
		
		return false;
	}

	public static int NumChallengesRecieved()
	{
		return GameList.Count(game => game.PendingChallenge && !game.IsChallengerLocal);
	}

	public static int NumActiveGamesAvailable()
	{
		return GameList.Count(game => game.IsAccountTurnActive(LocalAccountId));
	}

	public static BackendGameHeader GetNextActiveGameAvailable()
	{
		return GameList.FirstOrDefault(game => game.IsAccountTurnActive(LocalAccountId));
	}

	public static void StartGameRefreshLoop()
	{
		if (IsValid())
		{
			GameRefreshCoroutineKeeper.StopAllCoroutines();
			GameRefreshCoroutineKeeper.StartCoroutine(GameRefreshLoop());
		}
	}

	private static void StopGameRefreshLoop()
	{
		GameRefreshCoroutineKeeper.StopAllCoroutines();
	}

	/// <summary>
	/// Polls every 10 seconds for the lifetime of the session. StartGameRefreshLoop stops any
	/// earlier copy first, and Invalidate stops it, so only one loop runs at a time.
	/// </summary>
	private static IEnumerator GameRefreshLoop()
	{
		while (true)
		{
			bool gameListIsAvailable = false;

			if (IsConnectedToLiveBackend())
			{
				yield return CoroutineKeeper.Instance().StartCoroutine
				(
					GetGameListAvailable
					(
						true,
						(bool isAvailable, BackendError backendError) =>
						{
							gameListIsAvailable = (backendError == BackendError.None) && isAvailable;
						}
					)
				);
			}

			// The first pass always fetches, even offline or when the cheap availability check
			// says nothing changed, so the list is filled once before GamesListReady is raised.
			if (gameListIsAvailable || !GamesListReady)
			{
				// If we are already in the game list, force the list to update.
				var gameListPanel = Singleton<AobPanelManager>.Instance.CurrentPanel as GameListPanel;
				
				//if we're already in the game list, then just refresh the network data
				//the previous data is already chached as per the GetGameList method when it returns
				if (null != gameListPanel)
				{
					gameListPanel.RefreshListFromNetwork();
				}
				//otherwise, we attempt to get the latest game data, and push it into a refreshed list
				else
				{
					yield return CoroutineKeeper.Instance().StartCoroutine
					(
						GetGameList
						(
							true,
							true,
							backendGames =>
							{
							}
						)
					);

					// Looks the panel up again because the current panel may have changed while
					// the fetch was in flight.
					gameListPanel = Singleton<AobPanelManager>.Instance.CurrentPanel as GameListPanel;
					if (gameListPanel != null)
					{
						gameListPanel.RefreshListFromCachedGames();
					}
				}
			}

			GamesListReady = true;
			yield return new WaitForSeconds(10.0f);
		}
	}

	public static void InitProfileFromBackendRedeemGameResponse( BackendRedeemGameResponse response )
	{
		if ( response != null && response.PlayerResultValues != null )
		{
			BackendRedeemGameResponse.PlayerResults args;
			if ( response.PlayerResultValues.TryGetValue( LocalAccountId, out args ) && args.Profile != null && args.Profile.Valid() )
			{
				InitFromServer( args.Profile );
			}
		}
	}

}
