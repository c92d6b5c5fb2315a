/*
 * The main menu panel with a row of TabNavButton "barrels". DoVisuals runs on Start and again when
 * a pushed flow pops back. It snaps every barrel to minimized, animates the active ones up to
 * maximized, and starts three coroutines: the review prompt, the news check and the store badge
 * check. Pressing a barrel minimizes all barrels, waits a second and pushes that barrel's panel
 * flow. If the push fails, the barrels are maximized again. m_needToRefreshCache is set when the
 * news check finds a new ETag and is later passed to NewsPanel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StartPanel : Panel
{
    [SerializeField]
    private TabNavButton[]  NavButtons;
    [SerializeField]
    private GameObject m_alertContainer;
    
    private bool m_needToRefreshCache;

	private void Start()
	{
        // Starts false so the news panel is told to refresh only after this session's check finds
        // newer news.
        m_needToRefreshCache = false;

        DoVisuals();
	}

    private void OnFlowPopped()
    {
        DoVisuals();

    }

    private void DoVisuals()
    {
        foreach (TabNavButton button in NavButtons)
        {
            // Snapping to minimized first makes the following maximize animate up from the hidden
            // position.
            button.TransitionInstantly(false);
        }

		SetBarrelStates(true, true);
     
        StartCoroutine(AskForReview());
	    StartCoroutine(CheckNewsVersion());
		
	    StartCoroutine(CheckForStoreUpdates());
    }

    private IEnumerator AskForReview()
    {
        // Waits while any modal prompt is open, unless a splash screen exists; the loop ends once
        // no prompt is open or a splash screen appears.
        while (ModalPrompt.AreThereCurrentlyOpenModalPrompts()
            && UI.GetSplashScreen() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1.0f);

        // The review is requested when the AskForReview flag is set, or whenever the app data does
        // not require an online win first.
        if (PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.AskForReview)
            || !OnlineDefines.AppDataDefinitions.RequireOnlineWinBeforeAskingForReview)
        {
            Util.AskForReview();
        }
    }

    private IEnumerator CheckNewsVersion()
    {
        string lastViewedETag = NewsManager.Instance.News.LastViewedNewsETag;
        string currentNewsETag = string.Empty;

        // A HEAD request with If-None-Match makes the server compare the stored ETag: a 200 status
        // means the content differs, while a matching ETag gives 304.
        HTTP.Request request = new HTTP.Request("HEAD", OnlineDefines.UriAoBNewsPage);
        request.headers.Set("If-None-Match", lastViewedETag);
        
        bool valueReceived = false;
        HTTP.Response response = null; 
                HTTP.UniWeb.Instance.Send(request,
                    (HTTP.Response theResponse) =>
                    {  
                        response = theResponse;
                        valueReceived = true;
                        return;
                    });
        
        // Polls each frame until the send callback fires; there is no timeout.
        while (!valueReceived)
        {
            yield return new WaitForEndOfFrame();
        }

        while (ModalPrompt.AreThereCurrentlyOpenModalPrompts() 
            && UI.GetSplashScreen() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        if (response != null && response.status == 200)
        {
            // This response says there IS a new Newsletter, so open the news
            currentNewsETag = response.headers.Get("ETag");
            // The ETag is compared again, so a 200 that carries the same ETag does not reopen the
            // news.
            if(currentNewsETag != lastViewedETag)
            {
                m_needToRefreshCache = true;
    
                NewsManager.Instance.News.SetLastestNewsVersion(currentNewsETag);
                NewsManager.Instance.Save();

                // Opens the news panel directly, which also minimizes the barrels through
                // OnBarrelPressed.
                this.OnNewsPressed();
            }
        }
    }

	private IEnumerator CheckForStoreUpdates()
	{
		// Waits each frame until the badge data is valid; it may never finish if that data never
		// becomes valid.
		while(!NewsManager.Instance.News.BadgeAlertInfoIsValid)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Only the "home" badge entry is used; its value becomes the alert label text, and its
		// absence hides the container.
		if(NewsManager.Instance.News.StorePageBadgeAlerts.ContainsKey("home"))
		{
			m_alertContainer.SetActive(true);
			m_alertContainer.GetComponentInChildren<UILabel>().text = NewsManager.Instance.News.StorePageBadgeAlerts["home"].ToString();
		}
		else
		{
			m_alertContainer.SetActive(false);
		}
		
		yield break;
	}

    public void SetBarrelStates(bool maximized, bool showFX)
    {
		// The same action is applied to every barrel; barrels inactive in the hierarchy are
		// skipped.
		Action<TabNavButton> transition = (button) =>
		{
			// Maximize or minimize
	        if (maximized)
	        {
	            button.Maximize(true);
	        }
	        else
	        {
	            button.Minimize(true);
	        }
		};
		
		// Iterate over our buttons
        foreach (TabNavButton button in NavButtons)
        {
            if(button.gameObject.activeInHierarchy)
            {
				transition(button);
            }
        }
    }

    /// <summary>
    /// Editor context-menu helper: fills NavButtons from the children and points each button's
    /// UIButtonMessageEx at this panel.
    /// </summary>
    [ContextMenu("Get TabNavButtons")]
    private void GetTabNavButtons()
    {
        NavButtons = GetComponentsInChildren<TabNavButton>();
        foreach (TabNavButton navButton in NavButtons)
        {
            UIButtonMessageEx navButtonMessageEx = navButton.GetComponent<UIButtonMessageEx>();
            if (navButtonMessageEx != null)
            {
                navButtonMessageEx.target = this.gameObject;
            }
        }
    }

    public void OnStartPressed()
    {
        // If haven't done the tutorial, kick that off
        if (!PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.EnteredTutorial))
        {
            // The panel to open is set before the tutorial scene loads.
            Frontend.PanelToLoad = Frontend.PanelTypes.GameList_New;
            SceneLoader.LoadTutorial();

            // Add an ack for starting tutorial
            Backend.Op.Acknowledge(GameSession.SessionId, "START_TUTORIAL", false, null);
        }
        else
        {
            // Wait for games list to be ready
            StartCoroutine(GoToGamesList());
        }
    }

    private IEnumerator GoToGamesList()
    {
        // Minimizes, waits a second for the barrel animation, then polls each frame until the
        // games list is ready before pushing it.
        this.SetBarrelStates(false, true);
        yield return new WaitForSeconds(1.0f);

        // Wait for games list to be ready
        while (!GameSession.GamesListReady)
        {
            yield return new WaitForEndOfFrame();
        }

        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_List);
    }

    public void OnShopPressed()
    {
        StartCoroutine(OnBarrelPressed(Singleton<AobPanelManager>.Instance.PanelPrefabs.Store));
    }

    public void OnOptionsPressed()
    {
        StartCoroutine(OnBarrelPressed(Singleton<AobPanelManager>.Instance.PanelPrefabs.Options));
    }

    public void OnRankPressed()
    {
        StartCoroutine(OnBarrelPressed(Singleton<AobPanelManager>.Instance.PanelPrefabs.Profile_Leaderboards));
    }

    public void OnInboxPressed()
    {
        UI.Alert("Avast!", "This feature has not been implemented yet.", null);
    }

    public void OnCraftPressed()
    {
        if (CraftLocked.IsLocked)
        {
            // The body is the localized locked text, a blank line, then the games-left text.
            string restOfSentence = "\n\n" + CraftLocked.GamesLeftText();
            string body = LocalizationManager.Instance.GetString(CraftLocked.craftLockedBody) + restOfSentence;
            UI.Alert(CraftLocked.craftLockedTitle, body, null);
        }
        else
        {
            StartCoroutine(OnBarrelPressed(
            Singleton<AobPanelManager>.Instance.PanelPrefabs.CraftPanel));
        }
    }

    public void OnNewsPressed()
    {
        if (GameSession.IsInternetAvailable())
        {
            StartCoroutine(OnBarrelPressed(
                Singleton<AobPanelManager>.Instance.PanelPrefabs.NewsPanel));
        }
        else
        {
            UI.Alert("Arrrg!", "Ye must be connected to the Internet to do this.", null);
        }
    }

    /// <summary>
    /// Both push callbacks set done, and only the failure callback clears success; the loop polls
    /// each frame until one of them fires.
    /// </summary>
    private IEnumerator OnBarrelPressed(Panel prefab)
    {
        this.SetBarrelStates(false, true);
        yield return new WaitForSeconds(1.0f);

        bool done = false;
        bool success = true;
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(prefab,
            (Panel panel) =>
            {
                done = true;

                // Panels that need setup are initialized by type inside the success callback, once
                // the panel instance exists.
                if (panel as StorePanel != null)
                {
                    (panel as StorePanel).Initialize(string.Empty, false, false);
                }

                if (panel as CraftConfigPanel != null)
                {
                    (panel as CraftConfigPanel).Initialize();
                }

                if (panel as NewsPanel != null)
                {
                    (panel as NewsPanel).Initialize(m_needToRefreshCache);
                }

                return;
            },
            () =>
            {
                done = true;
                success = false;
                return;
            });

        while (!done)
        {
            yield return new WaitForEndOfFrame();
        }

        // On a failed push the barrels come back up so the menu stays usable.
        if (!success)
        {
            this.SetBarrelStates(true, true);
        }
    }

}
