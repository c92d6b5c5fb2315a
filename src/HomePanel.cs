/*
 * Main menu panel that wires each menu button to its handler and keeps the Google Play button's
 * sprite in step with the sign-in state. It also runs background coroutines that wait on session,
 * news and profile state before setting badges or asking for a review. DoVisuals drives this setup
 * and runs both on Start and when a flow above this panel is popped. GoogleStateChange runs every
 * frame from Update and compares the live Google Play state with the last state it applied, so
 * sprite changes and settings saves happen only on transitions.
 */
using System.Collections;
using UnityEngine;

public class HomePanel : Panel
{
    [SerializeField] private BootyButton m_singlePlayerButton;
    [SerializeField] private BootyButton m_multiplayerButton;
    [SerializeField] private BootyButton m_storeButton;
    [SerializeField] private BootyButton m_craftingButton;
    [SerializeField] private BootyButton m_newsButton;
    [SerializeField] private BootyButton m_leaderboardsButton;
    [SerializeField] private BootyButton m_optionsButton;
    [SerializeField] private BootyButton m_googlePlayButton;
    [SerializeField] private UISprite m_googlePlayButtonSprite;
    /// <summary>
    /// Becomes true once a changed news ETag is found, and nothing in this class sets it back to
    /// false.
    /// </summary>
    private bool m_needToRefreshCache = false;
    /// <summary>
    /// Google Play state that the button sprite was last set for, seeded with the state at
    /// construction.
    /// </summary>
    private bool m_isGooglePlayActive = SocialNetworkGooglePlay.Instance.Active();
    /// <summary>
    /// True until GoogleStateChange first runs, so the first call sets a sprite whatever the state
    /// is, without saving settings in the signed-in case.
    /// </summary>
    private bool m_isGooglePlayFirstRun = true;

    #region Lifecycle

    void Start()
    {
        DoVisuals();
    }

    void Update()
    {
        GoogleStateChange();
    }

    /// <summary>
    /// If an item in the store was purchased and the store was popped,
    /// we'll need to refresh the main screen buttons.
    /// </summary>
    void OnFlowPopped()
    {
        DoVisuals();
    }

    public override void OnBackPressed()
    {
        Application.Quit();
    }

    #endregion

    #region Button Events

    public void OnGooglePlayPressed()
    {
        // When not signed in, connects with forced authorization and no loading prompt, then
        // records the active state, saves and refreshes visuals; when signed in, shows
        // achievements.
        if (!SocialNetworkGooglePlay.Instance.Active())
        {
            string userMessage = string.Empty;
            bool forceAuthorization = true;
            bool showLoadingPrompt = false;
            StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(SocialNetwork.Brand.GooglePlay, userMessage, forceAuthorization, showLoadingPrompt, delegate()
            {
                PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = true;
                PlayerGameSettingsManager.Instance.Save();
                DoVisuals();
            }));
        }
        else
        {
            SocialNetworkUtils.ShowAchievements();
        }
    }
    #endregion

    /// <summary>
    /// Waits each frame while a modal prompt is open and no splash screen exists, then waits one
    /// more second. It asks for a review if the AskForReview flag is set or the app data does not
    /// require an online win first.
    /// </summary>
    private IEnumerator AskForReview()
    {
        // Wait for the modal prompt to disappear before actually asking.
        while(ModalPrompt.AreThereCurrentlyOpenModalPrompts() && UI.GetSplashScreen() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1f);

        if(PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.AskForReview) ||
           !OnlineDefines.AppDataDefinitions.RequireOnlineWinBeforeAskingForReview)
        {
            Util.AskForReview();
        }
    }

    /// <summary>
    /// Once connected, sends a HEAD request for the news page with the last viewed ETag in
    /// If-None-Match. A 200 response whose ETag differs stores that ETag as the latest version and
    /// marks the news cache for refresh. A null response or any other status, such as 304 when
    /// nothing changed, leaves everything as it was.
    /// </summary>
    private IEnumerator CheckNewsVersion()
    {
        // Wait until we've actually connected to our backend.
        while(!GameSession.IsConnectedToLiveBackend())
        {
            yield return new WaitForEndOfFrame();
        }

        // Save off the current news id before querying for a new ETag  
        string lastViewedETag = NewsManager.Instance.News.LastViewedNewsETag;
        string currentNewsETag = string.Empty;

        HTTP.Request request = new HTTP.Request("HEAD", OnlineDefines.UriAoBNewsPage);
        request.headers.Set("If-None-Match", lastViewedETag);

        bool valueReceived = false;
        HTTP.Response response = null;
        // The callback only records the response; the loop below polls the flag once per frame, so
        // the coroutine resumes inside the normal frame loop.
        HTTP.UniWeb.Instance.Send(request, delegate(HTTP.Response theResponse)
        {
            response = theResponse;
            valueReceived = true;
        });

        while(!valueReceived)
        {
            yield return new WaitForEndOfFrame();
        }

        // Wait for the modal prompt to disappear before actually telling.
        while(ModalPrompt.AreThereCurrentlyOpenModalPrompts() && UI.GetSplashScreen() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        if (response != null && response.status == 200) 
        {
            currentNewsETag = response.headers.Get("ETag");

            if(currentNewsETag != lastViewedETag)
            {
                m_needToRefreshCache = true;
                NewsManager.Instance.News.SetLastestNewsVersion(currentNewsETag);
                NewsManager.Instance.Save();
            }
        }
    }

    /// <summary>
    /// Polls each frame until the badge data is valid, then sets the NEW badge flag on the store
    /// button if the store badge alerts contain the home key.
    /// </summary>
    private IEnumerator CheckForStoreUpdates()
    {
        while(!NewsManager.Instance.News.BadgeAlertInfoIsValid)
        {
            yield return new WaitForEndOfFrame();
        }

        m_storeButton.SetBadge(NewsManager.Instance.News.StorePageBadgeAlerts.ContainsKey("home"), "NEW");
    }

    /// <summary>
    /// Never ends: once a second it sums received challenges and available active games and passes
    /// that count to the badge, with the flag on only when the sum is above zero, so 2 challenges
    /// and 1 game give 3.
    /// </summary>
    private IEnumerator UpdateMultiplayerBadge()
    {
        while(true)
        {
            int activeGames = GameSession.NumChallengesRecieved() + GameSession.NumActiveGamesAvailable();
            if (m_multiplayerButton != null)
            {
                m_multiplayerButton.SetBadge(activeGames > 0, activeGames.ToString());
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// After a profile exists, flags the single player button NEW if any campaign that passes the
    /// ownership test has zero stars and an unviewed map. For example, an owned campaign with 0
    /// stars and an unviewed map sets the flag, while 1 star or a viewed map does not.
    /// </summary>
    private IEnumerator CheckForNewCampaignContent()
    {
        // Wait until we're properly logged in before attempting to get campaign stars.
        while(GameSession.Profile == null)
        {
            yield return new WaitForEndOfFrame();
        }

        bool anyNewCampaigns = false;
        foreach (AvatarDefinition campaignDef in ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefinitionList)
        {
            bool campaignOwned;
            bool campaignAvailable;
            bool campaignComingSoon;
            bool campaignPreOrdered;
            CampaignMatchBuiler.GetCampaignProduct(campaignDef, out campaignOwned, out campaignAvailable, out campaignComingSoon, out campaignPreOrdered);
            if (campaignOwned && (!campaignComingSoon || !campaignPreOrdered))
            {
                int starCount = GameSession.Profile.Backend.GetTotalStars(campaignDef);
                bool clickedOnMap = false;
                if (ViewedCampaignMapsManager.Instance.ViewedCampaignMapInfo.HasAvatarMapBeenViewed(campaignDef.DisplayName))
                {
                    clickedOnMap = true;
                }
                
                if (starCount == 0 && !clickedOnMap)
                {
                    anyNewCampaigns = true;
                }
            }
        }

        m_singlePlayerButton.SetBadge(anyNewCampaigns, "NEW");
    }

    /// <summary>
    /// Signed in, it shows the achievements sprite at x scale 131 and, after the first run, saves
    /// the active setting. Signed out, it shows the sign-in sprite at x scale 240. If the last
    /// applied state was active, it also saves the inactive setting and asks the backend to remove
    /// the Google Play link. The flags are what stop it repeating this work on every frame.
    /// </summary>
    public void GoogleStateChange()
    {
        /* need state change if
         * is google active
         * is not is first run
         * AND
         * selected state not google active
         * is google active is not selected state
        */
        if (SocialNetworkGooglePlay.Instance.Active() 
            && (!m_isGooglePlayActive || m_isGooglePlayFirstRun))
        {
            m_googlePlayButtonSprite.spriteName = "fe_button_achievements_google_play";
            m_googlePlayButtonSprite.transform.localScale = new Vector3(131, m_googlePlayButtonSprite.transform.localScale.y, m_googlePlayButtonSprite.transform.localScale.z);
            
            // Records the state just applied, so later frames skip this branch until the player
            // signs out.
            m_isGooglePlayActive = SocialNetworkGooglePlay.Instance.Active();

            // if it is not first run update player prefs
            if (!m_isGooglePlayFirstRun)
            {
                PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = true;
                PlayerGameSettingsManager.Instance.Save();
            }

            m_isGooglePlayFirstRun = false;
            return;
        }
        if (!SocialNetworkGooglePlay.Instance.Active() 
            && (m_isGooglePlayActive || m_isGooglePlayFirstRun))
        {
            m_googlePlayButtonSprite.spriteName = "fe_button_googleplay";
            m_googlePlayButtonSprite.transform.localScale = new Vector3(240, m_googlePlayButtonSprite.transform.localScale.y, m_googlePlayButtonSprite.transform.localScale.z);
            
            // don't need to remove the player
            // on not first run google active
            if (m_isGooglePlayActive)
            {
                // Records the inactive state before starting the removal, so the backend call
                // starts once per sign-out.
                m_isGooglePlayActive = SocialNetworkGooglePlay.Instance.Active();
                PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = false;
                PlayerGameSettingsManager.Instance.Save();
                // The removal sends the profile's Google Play account id and the current access
                // token, and its callback saves the inactive setting again when the backend
                // answers.
                StartCoroutine(GameSession.RemoveSocialNetwork(SocialNetwork.Brand.GooglePlay, GameSession.Profile.Backend.GooglePlayAccountId, SocialNetworkGooglePlay.Instance.GetAccessToken(),
                (BackendImpl.RemoveSocialNetworkResponse response) =>
                {
                    PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = false;
                    PlayerGameSettingsManager.Instance.Save();

                    if(response != null && !response.Removed)
                    {
                        string errorMessage = response.ErrorMessage != null ? response.ErrorMessage : "";
                    }
                }));
            }
        }
        // Reached after the signed-out branch or when no transition happened; from here on, calls
        // act only on real state changes.
        m_isGooglePlayFirstRun = false;
    }

    /// <summary>
    /// Registers the callback of every assigned button, starts the review, news, store, multiplayer
    /// and campaign coroutines, and sets the crafting badge when crafting is unlocked and the craft
    /// tutorial is needed.
    /// </summary>
    void DoVisuals()
    {
        GoogleStateChange();

        if(m_singlePlayerButton != null)
        {
            m_singlePlayerButton.RegisterCallback(OnSinglePlayerPressed);
        }


        if (m_multiplayerButton != null)
        {
            m_multiplayerButton.RegisterCallback(OnMultiPlayerPressed);
        }

        if (m_storeButton != null)
        {
            m_storeButton.RegisterCallback(OnStorePressed);
        }

        if (m_craftingButton != null)
        {
            m_craftingButton.RegisterCallback(OnCraftingPressed);
        }
        
        if (m_newsButton != null)
        {
            m_newsButton.RegisterCallback(OnNewsPressed);
        }
        
        if (m_leaderboardsButton != null)
        {
            m_leaderboardsButton.RegisterCallback(OnLeaderboardsPressed);
        }

        if (m_optionsButton != null)
        {
            m_optionsButton.RegisterCallback(OnOptionsPressed);
        }

        if (m_googlePlayButton != null)
        {
            m_googlePlayButton.RegisterCallback(OnGooglePlayPressed);
        }
        StartCoroutine(AskForReview());
        StartCoroutine(CheckNewsVersion());

        StartCoroutine(CheckForStoreUpdates());
        StartCoroutine(UpdateMultiplayerBadge());
        StartCoroutine(CheckForNewCampaignContent());

        m_craftingButton.SetBadge((!CraftLocked.IsLocked && GameSession.DoesPlayerNeedCraftTutorial()), "NEW");
    }

    /// <summary>
    /// A player who never entered the tutorial is sent to it, with Campaign and the default avatar
    /// queued for Frontend; anyone else gets a new campaign match builder.
    /// </summary>
    void OnSinglePlayerPressed()
    {
        if (!PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.EnteredTutorial))
        {
            Frontend.PanelToLoad = Frontend.PanelTypes.Campaign;
            Frontend.AvatarCampaignToLoad = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefaultAvatar.Id.ToString();
            SceneLoader.LoadTutorial();
        }
        else
        {
            CampaignMatchBuiler newBuilder = new CampaignMatchBuiler();
            newBuilder.Initialize();
        }
    }

    void OnMultiPlayerPressed()
    {
        // Uses the same tutorial gate as single player, with the new game list queued as the panel
        // for Frontend.
        if (!PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.EnteredTutorial))
        {
            Frontend.PanelToLoad = Frontend.PanelTypes.GameList_New;
            SceneLoader.LoadTutorial();
        }
        else
        {
            StartCoroutine(OpenMultiplayer());
        }
    }

    /// <summary>
    /// Goes straight to the game list when games or a pass and play game exist. Otherwise it shows
    /// a loading prompt while fetching the list, then opens the new game panel if the list is still
    /// empty and the game list if it is not.
    /// </summary>
    IEnumerator OpenMultiplayer()
    {
        // If there are already games, its best just to go to the games list
        if (GameSession.GameList.Count > 0 || GameSession.HasPassAndPlayGame())
        {
            Singleton<AobPanelManager>.Instance.CreateAndPushFlow<GameListPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_List, delegate(GameListPanel panel)
            {
            });
            yield break;
        }

        // Otherwise, lets go get the list to see if we have any new games and can skip the new game panel
        LoadingPrompt loadingPrompt = UI.Loading("title_wait", "title_server");
        // Yielding on the nested coroutine waits for the fetch to finish before the prompt closes
        // and the list count is read.
        yield return StartCoroutine(GameSession.GetGameList(false, true, delegate(BackendGames backendGames)
        {
            //Nothing to do with the games for now.
        }));
        loadingPrompt.Close();

        if (GameSession.GameList.Count == 0)
        {
            Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_New);
        }
        else
        {
            Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_List);
        }
    }

    void OnStorePressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<StorePanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Store, delegate(StorePanel storePanel)
        {
            storePanel.Initialize();
        });
    }

    void OnCraftingPressed()
    {
        if (CraftLocked.IsLocked)
        {
            // The body is the localized locked message, then a blank line, then the games-left
            // text.
            string gamesLeftText = "\n\n" + CraftLocked.GamesLeftText();
            string body = LocalizationManager.Instance.GetString(CraftLocked.craftLockedBody) + gamesLeftText;
            UI.Alert(CraftLocked.craftLockedTitle, body);
        }
        else
        {
            Singleton<AobPanelManager>.Instance.CreateAndPushFlow<CraftConfigPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.CraftPanel, delegate(CraftConfigPanel craftPanel)
            {
                craftPanel.Initialize();
            });
        }
    }

    void OnNewsPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<NewsPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.NewsPanel, delegate(NewsPanel newsPanel)
        {
            // Passes the refresh flag that CheckNewsVersion may have set.
            newsPanel.Initialize(m_needToRefreshCache);
        });
    }

    void OnLeaderboardsPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<LeaderboardPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Profile_Leaderboards, delegate(LeaderboardPanel panel)
        {
        });
    }

    void OnOptionsPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<OptionsPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Options, delegate(OptionsPanel panel)
        {
        });
    }
}
