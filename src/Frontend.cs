/*
 * Drives startup of the front-end scene as a singleton. Static properties are set before the scene
 * loads, such as which panel to open, a campaign avatar id, a login-prompt flag and a deferred
 * error. Start reads them. With no valid GameSession, Start shows a splash screen and runs the
 * backend connectivity coroutine before setting up the panel manager. Otherwise it sets up the
 * panel manager at once and finishes the splash. InitailzeAoBPanelManager uses the requested panel
 * once and resets it to None. A deferred error is shown once and then cleared.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using static OnlineDefines;

public class Frontend : Singleton<Frontend>
{
	//Must be public so they can be accessed from Prefab
    public Prompt			BackendRegisterPrompt;
	public Prompt			PlayerCreatedPrompt;
    public Prompt FacebookDevPrompt;
	public Prompt	AssociateAccountPromptPrefab;
	
	public DownloadingPrompt DownloadingPromptPrefab;
	
    #region PanelType enum
    /// <summary>
    /// None means no panel has been requested, and the static constructor starts from that value.
    /// </summary>
    public enum PanelTypes
    {
        GameList,
        GameList_New,
        GameListAfterVictory,
        HelpPanel,
		Store,
        PassAndReplay,
        Campaign,
        None
    };
    #endregion

    /// <summary>
    /// These are static, so values set before the front-end scene is loaded are still there when
    /// Start reads them.
    /// </summary>
    public static PanelTypes PanelToLoad { get; set; }
    public static string AvatarCampaignToLoad { get; set; }
    public static string UnlockedScenario { get; set; }
    public static string ReturnToMapScenario { get; set; }
    public static DeckConfig RetryDeckConfig { get; set; }
    public static bool PromptUserToLogin { get; set; }

    private static string m_deferredErrorTitle;
    private static string m_deferredErrorMessage;
    private static System.Action m_deferredErrorDismissCallback;

    [SerializeField]
    private Panel m_basePanelPrefab;

    static Frontend()
    {
        PanelToLoad = PanelTypes.None;
        PromptUserToLogin = false;
    }

    void Awake()
    {
        InitializeSingletonInstance(this);
    }

    void Start()
    {
        // A value of -1 asks Unity to use the platform's default frame rate.
        Application.targetFrameRate = -1;

        if (!GameSession.IsValid())
        {
            // show the logo screen while we connect to the server
			if (null == UI.GetSplashScreen())
			{
				UI.CreateSplashScreen(1f, SplashScreen.SplashScreenType.GameLogoStartScreen);
			}
            // Both delegates run the same panel-manager setup, so it happens whichever one the
            // connectivity routine invokes.
            StartCoroutine(GameSession.InitializeBackendConnectivity( PromptUserToLogin, () => InitailzeAoBPanelManager(), () => InitailzeAoBPanelManager() ) );
        }
        else
        {
            InitailzeAoBPanelManager();
			
			StartCoroutine(finishSplashScreen());
        }

        if (m_deferredErrorTitle != null)
        {
            UI.Alert(m_deferredErrorTitle, m_deferredErrorMessage, m_deferredErrorDismissCallback);
            // Cleared right after showing, so the same error is not shown again on the next Start.
            SetDeferredError(null, null);
        }

        // Reset after use, so a login prompt requested for this start does not carry over to later
        // ones.
        PromptUserToLogin = false;
    }
	
	private IEnumerator finishSplashScreen()
	{
		SplashScreen 	splashScreen = UI.GetSplashScreen();
		
		if (null != splashScreen)
		{
			// An interstitial splash waits, one frame at a time, for its activity-finished
			// callback before fading, while any other splash type fades out at once.
			if (splashScreen.GetScreenType() == SplashScreen.SplashScreenType.Interstitial)
			{
				bool done = false;
				
				splashScreen.ActivityFinished(delegate()
				{
					done = true;
				});
				
				while (!done)
				{
					yield return null;
				}
			}
			
			splashScreen.FadeOut();
		}
	}

    public static void InitailzeAoBPanelManager()
    {
        Singleton<AobPanelManager>.Instance.Initialize(Singleton<Frontend>.Instance.m_basePanelPrefab);
		
        if (PanelToLoad != PanelTypes.None)
        {
            // The request is copied and reset before it is handled, so each PanelToLoad value
            // opens its panel only once.
            PanelTypes panelType = PanelToLoad;
            PanelToLoad = PanelTypes.None;
            AvatarDefinition campaignAvatarToLoad = null;
            if (AvatarCampaignToLoad != null && !string.IsNullOrEmpty(AvatarCampaignToLoad))
            {
                // We can assume that if the string is not-null or empty, then the avatar def is a campaign avatar
                campaignAvatarToLoad = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(new ItemId(AvatarCampaignToLoad));
                // Cleared after the lookup, so a later start does not load the same campaign
                // avatar again.
                AvatarCampaignToLoad = string.Empty;
            }

            switch (panelType)
            {
                case PanelTypes.GameList:
                // A return after a victory opens the same games list flow as a plain GameList
                // request.
                case PanelTypes.GameListAfterVictory:
                    Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_List);
                    break;
                case PanelTypes.HelpPanel:
                    // Already created setting panel style
                    Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Options);
                    // Options is pushed before Help, so the help flow opens above the options
                    // flow.
                    Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help);
                    break;
				case PanelTypes.Store:
					StorePanel.Create();
					break;
                case PanelTypes.GameList_New:
                    //If they don't have any games, just drop them to the game creation page rather than the list.
                    if (GameSession.GameList.Count > 0)
                    {
                        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_List);
                    }

                    Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_New);
                    break;
                case PanelTypes.PassAndReplay:

                    PassAndPlayMatchBuilder pnpb = new PassAndPlayMatchBuilder();
                    pnpb.InitializeForReplay();

                    break;

                case PanelTypes.Campaign:

                    CampaignMatchBuiler campaignMatchBuilder = new CampaignMatchBuiler();
                    // campaignAvatarToLoad is null when no campaign avatar id was set.
                    campaignMatchBuilder.Initialize(campaignAvatarToLoad);

                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Sets up a message to be displayed the next time the Frontend starts up.
    /// </summary>
    public static void SetDeferredError(string title, string message, System.Action dismissCallback = null)
    {
        // Start checks only the title, so passing a null title cancels any pending error.
        Frontend.m_deferredErrorTitle = title;
        Frontend.m_deferredErrorMessage = message;
        Frontend.m_deferredErrorDismissCallback = dismissCallback;
    }
}
