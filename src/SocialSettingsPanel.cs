/*
 * Shows login and logout controls and profile pictures for Facebook and for a second social
 * network. UpdateVisuals is the single refresh entry point. It runs on Start, on GameSession's
 * profile-changed event (subscribed in Awake and removed in OnDestroy) and from the login and
 * logout callbacks. It does nothing while the panel is inactive in the hierarchy. The social
 * section is always switched to its Google Play view. The shared social profile picture appears
 * only while Facebook is logged out, so the Facebook picture takes precedence. Login goes through
 * SocialNetworkUtils.ConnectToSocialNetwork. Logout starts a backend removal and a local logout as
 * two coroutines side by side.
 */
using UnityEngine;
using System.Collections;

public class SocialSettingsPanel : Panel
{
	[SerializeField]
	private GameObject m_profileObjectFacebook;
	[SerializeField]
    private UITexture m_profilePictureFacebook;
    [SerializeField]
    private GameObject m_socialGameCenter;
	[SerializeField]
	private GameObject m_socialGooglePlay;
    [SerializeField]
    private GameObject m_profileObjectSocial;
    [SerializeField]
    private UITexture m_profilePictureSocial;

    [SerializeField]
    private GameObject m_logoutFacebookButton;
    [SerializeField]
    private GameObject m_loginFacebookButton;

    [SerializeField]
    private GameObject m_logoutGooglePlayButton;
    [SerializeField]
    private GameObject m_loginGooglePlayButton;
    [SerializeField]
    private GameObject m_logoutGameCenterButton;
    [SerializeField]
    private GameObject m_loginGameCenterButton;

	public void Awake()
	{
		base.Awake();

		// Paired with the removal in OnDestroy so the static event does not keep calling into a
		// destroyed panel.
		GameSession.OnProfileChangedEvent += UpdateVisuals;
	}

	public void OnDestroy()
    {
        base.OnDestroy();
        GameSession.OnProfileChangedEvent -= UpdateVisuals;
    }
	
	private void Start()
	{
		UpdateVisuals();
	}
	
	private void UpdateVisuals()
	{
		// Changes that arrive while the panel is inactive are not applied until the next call to
		// UpdateVisuals.
		if (!gameObject.activeInHierarchy) return;
        UpdateFacebookButtons();
        UpdateSocialVisuals();
	}

    private void UpdateFacebookButtons()
    {
        // The provider's Active() is treated as logged-in state.
        bool isFacebookLoggedIn = SocialNetworkFacebook.Instance.Active();
        if (isFacebookLoggedIn)
        {
            m_loginFacebookButton.gameObject.SetActive(false);
            m_logoutFacebookButton.gameObject.SetActive(true);

            m_profileObjectFacebook.gameObject.SetActive(true);
            m_profilePictureFacebook.mainTexture = SocialNetworkFacebook.Instance.GetProfilePicture();
            // With no picture available, the profile object is hidden rather than shown empty.
            if (m_profilePictureFacebook.mainTexture == null)
            {
                m_profileObjectFacebook.gameObject.SetActive(false);
            }

            // The button text is set through the first UILabel found under the logout button.
            UILabel label = m_logoutFacebookButton.GetComponentInChildren<UILabel>();
            label.text = LocalizationManager.Instance.GetString("ProfilePanel_FacebookLogOut");
        }
        else
        {
            m_loginFacebookButton.gameObject.SetActive(true);
            m_logoutFacebookButton.gameObject.SetActive(false);

            m_profileObjectFacebook.gameObject.SetActive(false);

            UILabel label = m_loginFacebookButton.GetComponentInChildren<UILabel>();
            label.text = LocalizationManager.Instance.GetString("ProfilePanel_FacebookLogIn");
        }
    }

    /// <summary>
    /// Game Center counterpart of the Google Play method. It hides both Google Play buttons so only
    /// one second network's controls show in the shared social area.
    /// </summary>
    private void UpdateGameCenterVisuals()
    {
        bool isFacebookLoggedIn = SocialNetworkFacebook.Instance.Active();
        bool isGameCenterLoggedIn = SocialNetworkGameCenter.Instance.Active();
        if (isGameCenterLoggedIn)
        {
            m_loginGooglePlayButton.gameObject.SetActive(false);
            m_logoutGooglePlayButton.gameObject.SetActive(false);
            
            m_loginGameCenterButton.gameObject.SetActive(false);
            m_logoutGameCenterButton.gameObject.SetActive(true);

            // When Facebook is logged in, its picture is used and the shared social picture stays
            // hidden.
            if (!isFacebookLoggedIn)
            {
                m_profileObjectSocial.gameObject.SetActive(true);
                m_profilePictureSocial.mainTexture = SocialNetworkGameCenter.Instance.GetProfilePicture();
                if (m_profilePictureSocial.mainTexture == null)
                {
                    m_profileObjectSocial.gameObject.SetActive(false);
                }
            }
            else
            {
                m_profileObjectSocial.gameObject.SetActive(false);
            }

            UILabel label = m_logoutGameCenterButton.GetComponentInChildren<UILabel>();
            label.text = LocalizationManager.Instance.GetString("ProfilePanel_GameCenterLogOut");
        }
        else
        {
            m_logoutGameCenterButton.gameObject.SetActive(false);
            m_logoutGooglePlayButton.gameObject.SetActive(false);

            // The texture is cleared so a previous account's picture is not left behind after
            // logout.
            m_profilePictureSocial.mainTexture = null;
            m_profileObjectSocial.gameObject.SetActive(false);

            m_loginGooglePlayButton.gameObject.SetActive(false);
            m_loginGameCenterButton.gameObject.SetActive(true);

            UILabel label = m_loginGameCenterButton.GetComponentInChildren<UILabel>();
            label.text = LocalizationManager.Instance.GetString("ProfilePanel_GameCenterLogIn");
        }
    }
	
	/// <summary>
	/// Shows Google Play controls and hides both Game Center buttons, since both networks share the
	/// social area.
	/// </summary>
	private void UpdateGooglePlayVisuals()
	{
		bool isFacebookLoggedIn = SocialNetworkFacebook.Instance.Active();
        bool isGooglePlayLoggedIn = SocialNetworkGooglePlay.Instance.Active();
        if (isGooglePlayLoggedIn)
        {
            m_loginGameCenterButton.gameObject.SetActive(false);
			m_logoutGameCenterButton.gameObject.SetActive(false);
			
			m_loginGooglePlayButton.gameObject.SetActive(false);
			m_logoutGooglePlayButton.gameObject.SetActive(true);

            if (!isFacebookLoggedIn)
            {
                m_profileObjectSocial.gameObject.SetActive(true);

				// The picture loads asynchronously: the object is shown now and hidden later if
				// the load yields no texture.
				StartCoroutine(LoadGooglePlayProfilePicture());
            }
            else
            {
                m_profileObjectSocial.gameObject.SetActive(false);
            }

            UILabel label = m_logoutGooglePlayButton.GetComponentInChildren<UILabel>();
            label.text = LocalizationManager.Instance.GetString("ProfilePanel_GooglePlayLogOut");
        }
        else
        {
            m_logoutGameCenterButton.gameObject.SetActive(false);
            m_logoutGooglePlayButton.gameObject.SetActive(false);

            m_profilePictureSocial.mainTexture = null;
            m_profileObjectSocial.gameObject.SetActive(false);

            m_loginGameCenterButton.gameObject.SetActive(false);
            m_loginGooglePlayButton.gameObject.SetActive(true);

            UILabel label = m_loginGooglePlayButton.GetComponentInChildren<UILabel>();
            label.text = LocalizationManager.Instance.GetString("ProfilePanel_GooglePlayLogIn");
        }
	}

	private System.Collections.IEnumerator LoadGooglePlayProfilePicture()
	{
		// The texture is read only after the provider's load coroutine has finished.
		yield return StartCoroutine(SocialNetworkGooglePlay.Instance.LoadProfilePicture());
		
		m_profilePictureSocial.mainTexture = SocialNetworkGooglePlay.Instance.GetProfilePicture();
		if (m_profilePictureSocial.mainTexture == null)
		{
			m_profileObjectSocial.gameObject.SetActive(false);
		}
	}

    private void UpdateSocialVisuals()
    {
        // The Game Center section is hidden and the Google Play section is shown, and only the
        // Google Play update runs from here.
        m_socialGameCenter.gameObject.SetActive(false);
		m_socialGooglePlay.gameObject.SetActive(true);

		UpdateGooglePlayVisuals();
    }

    private void LinkDevicePressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushOnlineFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.LinkADevice);
    }

    public void OnFacebookLoginPressed()
    {
        string signInMessage = string.Empty;
        bool allowReconnect = true;
        bool skipLinkToken = false;
        StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(SocialNetwork.Brand.Facebook, signInMessage, allowReconnect, skipLinkToken,
            () =>
            {
                // Unlike the Game Center and Google Play handlers, Facebook login refreshes after
                // a 0.5 second wait instead of immediately.
                StartCoroutine(DelayedVisualUpdate());
                return;
            }));
    }

    private IEnumerator DelayedVisualUpdate()
    {
        yield return new WaitForSeconds(0.5f);
        UpdateVisuals();
    }

    public void OnFacebookLogoutPressed()
    {
        // Backend removal and local logout run as separate coroutines. Only the logout callback
        // refreshes the visuals, so the UI does not wait for the backend reply.
        StartCoroutine(GameSession.RemoveSocialNetwork(SocialNetwork.Brand.Facebook, SocialNetworkFacebook.Instance.GetAccountId(), SocialNetworkFacebook.Instance.GetAccessToken(),
            (BackendImpl.RemoveSocialNetworkResponse response) =>
            {
                // Perhaps notify of failure
                if (response.Removed == false)
                {
                }
                return;
            }));

        StartCoroutine(SocialNetworkFacebook.Instance.Logout(
            (string errorMessage) =>
            {
                if (!string.IsNullOrEmpty(errorMessage))
                {
                }
                // The refresh runs whether or not logout reported an error.
                UpdateVisuals();
                return;
            }));
    }

    public void OnGameCenterLoginPressed()
    {
        string signInMessage = string.Empty;
        bool allowReconnect = true;
        bool skipLinkToken = false;
        StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(SocialNetwork.Brand.GameCenter, signInMessage, allowReconnect, skipLinkToken,
            () =>
            {
                UpdateVisuals();
                return;
            }));
    }
    public void OnGameCenterLogoutPressed()
    {
    }

    public void OnGooglePlayLoginPressed()
    {
        string signInMessage = string.Empty;
        bool allowReconnect = true;
        bool skipLinkToken = false;
        StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(SocialNetwork.Brand.GooglePlay, signInMessage, allowReconnect, skipLinkToken,
            () =>
            {
                UpdateVisuals();
                return;
            }));
    }

    public void OnGooglePlayLogoutPressed()
    {
        StartCoroutine(GameSession.RemoveSocialNetwork(SocialNetwork.Brand.GooglePlay, SocialNetworkGooglePlay.Instance.GetAccountId(), SocialNetworkGooglePlay.Instance.GetAccessToken(),
            (BackendImpl.RemoveSocialNetworkResponse response) =>
            {
                // The stored Google Play flag is cleared and saved on every response, including a
                // failed or null one.
                PlayerGameSettingsManager plm = PlayerGameSettingsManager.Instance;
                plm.Settings.IsGooglePlayActive = false;
                plm.Save();

                // Perhaps notify of failure
                if (response != null && response.Removed == false)
                {
                    string errorMessage = response.ErrorMessage == null ? string.Empty : response.ErrorMessage;
                }
                return;
            }));

        StartCoroutine(SocialNetworkGooglePlay.Instance.Logout(
            (string response) =>
            {
                if (!string.IsNullOrEmpty(response))
                {
                }
                // The refresh runs whether or not the logout callback received a message.
                UpdateVisuals();
                return;
            }));
    }
}
