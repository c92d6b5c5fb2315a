/*
 * Connects the game to Google Play Games through Unity's Social API and the GooglePlayGames
 * platform, as a lazily created singleton. Login activates the platform, authenticates through one
 * of two calls chosen by a saved auto-login setting, stores the outcome in player settings and, on
 * success, loads the server's achievement progress. UpdateAchievements compares each backend
 * achievement with that cached progress and reports only changed, unfinished ones, mapping game
 * names to Play ids through a fixed table. Sign-in state is read live from Social.localUser rather
 * than stored, and contacts are not provided.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SocialNetworkGooglePlay.cs
/// </summary>
public class SocialNetworkGooglePlay : ISocialNetwork
{
    /// <summary>
    /// Fields and Properties
    /// </summary>
    public static string kCancelledGooglePlayLoginError = "Try logging into Google Play from the 'Google Play' app.";

    /// <summary>
    /// The URL the cached image came from; LoadProfilePicture compares it with the current URL to
    /// avoid downloading again.
    /// </summary>
    private string mcachedProfileImageURL = null;
    private Texture2D mcachedProfileImage = null;

    /// <summary>
    /// Stored by Login and invoked from the authentication callbacks or OnAuthenticationSuccess;
    /// Reset clears it.
    /// </summary>
    System.Action<string> mLoginCompletionHandler = null;

    private static SocialNetworkGooglePlay mInstance;

    // -------------------------------------------------------------------
    // Name : SocialNetworkGooglePlay
    // Desc : In order to prevent repeat log - in messages, we keep track
    //        of the server's achievements, as well as client's.
    // -------------------------------------------------------------------
    private Dictionary<string, double> LatestAchievements = new Dictionary<string, double>();
    /// <summary>
    /// Play ids known to be finished, either from the server at login or from local progress
    /// reaching 100; UpdateAchievements does not report these again. Entries are only ever added.
    /// </summary>
    private HashSet<string> CompletedAchievements = new HashSet<string>();
    /// <summary>
    /// Maps backend achievement names to Play achievement ids; names that are not in the table are
    /// skipped by UpdateAchievements.
    /// </summary>
    private Dictionary<string, string> googleAchievementsLookupTable = new Dictionary<string, string>();

    /// <summary>
    /// Fills the name-to-id table. Instance creates one shared object, but the constructor is
    /// public, so other copies each get their own caches.
    /// </summary>
    public SocialNetworkGooglePlay()
    {
        googleAchievementsLookupTable.Add("APPRENTICE", "CgkIpquBv_gUEAIQFg");
        googleAchievementsLookupTable.Add("CRAFTY_CORSAIR", "CgkIpquBv_gUEAIQBw");
        googleAchievementsLookupTable.Add("THAR_SHE_BLOWS", "CgkIpquBv_gUEAIQDw");
        googleAchievementsLookupTable.Add("SHARP_LOOKOUT", "CgkIpquBv_gUEAIQEQ");
        googleAchievementsLookupTable.Add("WALK_THE_PLANK", "CgkIpquBv_gUEAIQAQ");
        googleAchievementsLookupTable.Add("ARR", "CgkIpquBv_gUEAIQAg");
        googleAchievementsLookupTable.Add("GET_OFF_ME_BOOTY", "CgkIpquBv_gUEAIQEg");
        googleAchievementsLookupTable.Add("SHIPWRECKED", "CgkIpquBv_gUEAIQEw");
        googleAchievementsLookupTable.Add("JOLLY_ROGER", "CgkIpquBv_gUEAIQFA");
        googleAchievementsLookupTable.Add("RAPSCALLION", "CgkIpquBv_gUEAIQFQ");
        googleAchievementsLookupTable.Add("FINISH_HIM", "CgkIpquBv_gUEAIQBQ");
        googleAchievementsLookupTable.Add("MULTITASKING", "CgkIpquBv_gUEAIQGA");
        googleAchievementsLookupTable.Add("OLD_SALT", "CgkIpquBv_gUEAIQLw");
        googleAchievementsLookupTable.Add("DAS_BOOTY", "CgkIpquBv_gUEAIQGQ");
        googleAchievementsLookupTable.Add("SUPPLY_DROP", "CgkIpquBv_gUEAIQAw");
        googleAchievementsLookupTable.Add("SHUT_OUT", "CgkIpquBv_gUEAIQBA");
        googleAchievementsLookupTable.Add("RAGING_TYPHOON", "CgkIpquBv_gUEAIQHA");
        googleAchievementsLookupTable.Add("RUN_A_SHOT_ACROSS_THE_BOW", "CgkIpquBv_gUEAIQMA");
        googleAchievementsLookupTable.Add("SLOOP_RACE", "CgkIpquBv_gUEAIQIg");
        googleAchievementsLookupTable.Add("SINKING_OF_THE_TITANIC", "CgkIpquBv_gUEAIQIw");
        googleAchievementsLookupTable.Add("KEELHAULIN", "CgkIpquBv_gUEAIQJg");
        googleAchievementsLookupTable.Add("ALL_YOUR_BASE", "CgkIpquBv_gUEAIQKQ");
        googleAchievementsLookupTable.Add("HANG_IM_FROM_THE_YARDARM", "CgkIpquBv_gUEAIQKg");
        googleAchievementsLookupTable.Add("DEAD_MEN_TELL_NO_TALES", "CgkIpquBv_gUEAIQLQ");
    }

    #region PublicInterface
    // -------------------------------------------------------------------
    // Name : Instance
    // Desc : Get the singleton.
    // -------------------------------------------------------------------
    public static SocialNetworkGooglePlay Instance
    {
        get
        {
            if ( mInstance == null )
            {
                mInstance = new SocialNetworkGooglePlay();
            }

            return mInstance;
        }
    }

    // -------------------------------------------------------------------
    // Name : GetBrand
    // Desc : Get the 'Brand' of this object.
    // -------------------------------------------------------------------
    public SocialNetwork.Brand GetBrand()
    {
        return SocialNetwork.Brand.GooglePlay;
    }

    // -------------------------------------------------------------------
    // Name : GetBrandName
    // Desc : Get the name of the 'Brand' of this object.
    // -------------------------------------------------------------------
    public string GetBrandName()
    {
        return "Google Play";
    }

    // -------------------------------------------------------------------
    // Name : Login
    // Desc : Attempt to login to this social network.
    // -------------------------------------------------------------------
    public System.Collections.IEnumerator Login(string cachedAuthenticationToken, System.Action<string> completionHandler)
    {
        Compiler.Unused( cachedAuthenticationToken );
        mLoginCompletionHandler = completionHandler;

        // Makes the Play Games platform Social.Active, which the casts here, in LoadProfilePicture
        // and in Reset depend on.
        GooglePlayGames.PlayGamesPlatform.Activate();

        // The auto-login setting is read before the first-login flag is cleared and saved.
        bool autoLogin = PlayerGameSettingsManager.Instance.Settings.IsGooglePlayAutoLoginActive;
        PlayerGameSettingsManager.Instance.Settings.IsFirstGooglePlayLogin = false;
        PlayerGameSettingsManager.Instance.Save();  // This value takes effect next time we start up the app.

        // Without auto-login, authentication goes through the platform object; otherwise it goes
        // through Social.localUser. Both callbacks then do the same: on success they save
        // IsGooglePlayActive and continue, and on failure they send the cancellation text to the
        // handler.
        if ( !autoLogin )
        {
            GooglePlayGames.PlayGamesPlatform socialPlayGames = (GooglePlayGames.PlayGamesPlatform) Social.Active;
            socialPlayGames.Authenticate(success =>
                {
                    if ( success == true )
                    {
                        PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = true;
                        PlayerGameSettingsManager.Instance.Save();
                        OnAuthenticationSuccess();
                    }
                    else if ( mLoginCompletionHandler != null )
                    {
                        mLoginCompletionHandler( SocialNetworkGooglePlay.kCancelledGooglePlayLoginError );
                    }
                }, false );
        }
        else
        {
            Social.localUser.Authenticate((success) =>
              {
                  if ( success == true )
                  {
                      PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = true;
                      PlayerGameSettingsManager.Instance.Save();
                      OnAuthenticationSuccess();
                  }
                  else if ( mLoginCompletionHandler != null )
                  {
                      mLoginCompletionHandler( SocialNetworkGooglePlay.kCancelledGooglePlayLoginError );
                  }
              } );
        }

        // The coroutine ends at once; the result arrives only through the completion handler.
        yield break;
    }

    /// <summary>
    /// Checks the signed-in user again; if it is present it starts loading achievements and then
    /// calls the handler with an empty string, without waiting for that load. An UpdateAchievements
    /// call made before the load returns finds an empty cache and reports every mapped achievement.
    /// </summary>
    void OnAuthenticationSuccess()
    {
        string errorMessage = string.Empty;

        if ( Social.localUser == null || !Social.localUser.authenticated )
        {
            errorMessage = SocialNetworkGooglePlay.kCancelledGooglePlayLoginError;
        }

        if ( string.IsNullOrEmpty( errorMessage ) )
        {
            Social.LoadAchievements((latestAchievements) =>
            {
                // The progress map is cleared before it is refilled, while CompletedAchievements
                // keeps its earlier entries.
                LatestAchievements.Clear();
                foreach ( UnityEngine.SocialPlatforms.IAchievement entry in latestAchievements )
                {
                    // Progress goes through float, the same rounding UpdateAchievements applies,
                    // so equal values compare equal later.
                    LatestAchievements.Add(entry.id, (float) entry.percentCompleted);

                    if ( entry.completed )
                    {
                        CompletedAchievements.Add(entry.id);
                    }
                }
            } );
        }

        // The handler is called in both cases, with an empty string meaning success.
        if ( mLoginCompletionHandler != null )
        {
            mLoginCompletionHandler( errorMessage );
        }
    }

    // -------------------------------------------------------------------
    // Name : CanLogout
    // Desc : Can we log out?
    // -------------------------------------------------------------------
    public bool CanLogout()
    {
        return true;
    }

    // -------------------------------------------------------------------
    // Name : Logout
    // Desc : Logout from this social network.
    // -------------------------------------------------------------------
    public System.Collections.IEnumerator Logout(System.Action<string> completionHandler)
    {
        Reset();

        if ( completionHandler != null )
        {
            completionHandler( string.Empty );
        }
        yield break;
    }

    // -------------------------------------------------------------------
    // Name : Active
    // Desc : Is the user logged in?
    // -------------------------------------------------------------------
    public bool Active()
    {
        // Sign-in state comes live from Social.localUser; nothing is cached here.
        return (Social.localUser != null && Social.localUser.authenticated);
    }

    // -------------------------------------------------------------------
    // Name : GetAccessToken
    // Desc : The access token. 
    // -------------------------------------------------------------------
    public string GetAccessToken()
    {
        return string.Empty;
    }

    // -------------------------------------------------------------------
    // Name : GetUsername
    // Desc : The user name
    // -------------------------------------------------------------------
    public string GetUsername()
    {
        return Active() ? Social.localUser.userName : string.Empty;
    }

    // -------------------------------------------------------------------
    // Name : GetAccountId
    // Desc : The user's account id.
    // -------------------------------------------------------------------
    public AccountId GetAccountId()
    {
        // When signed out, the account id is built from an empty string.
        return new AccountId( Active() ? Social.localUser.id : string.Empty );
    }

    // -------------------------------------------------------------------
    // Name : GetProfilePicture
    // Desc : The user's profile picture.
    // -------------------------------------------------------------------
    public Texture2D GetProfilePicture()
    {
        if ( !Active() )
        {
            return null;
        }

        // The user's image is cached on first use, and later calls return that texture until
        // LoadProfilePicture replaces it.
        if ( mcachedProfileImage == null )
        {
            mcachedProfileImage = Social.localUser.image;
        }

        return mcachedProfileImage;
    }

    /// <summary>
    /// Downloads the profile image from the URL the platform reports. The download is skipped when
    /// a cached texture exists and the URL has not changed, and the URL is recorded before the
    /// download completes.
    /// </summary>
    public IEnumerator LoadProfilePicture()
    {
        if ( !Active() )
        {
            yield break;
        }

        GooglePlayGames.PlayGamesPlatform socialPlayGames = (GooglePlayGames.PlayGamesPlatform) Social.Active;
        string url = socialPlayGames.GetUserImageUrl();
        if ( url != null )
        {
            if ( ( mcachedProfileImage == null ) || ( mcachedProfileImageURL != url ) )
            {
                mcachedProfileImageURL = url;

                // use a www class to download the image
                WWW getImageWWW = new WWW( url );
                // Yields each frame until the request is done, then keeps whatever texture it
                // produced.
                while ( !getImageWWW.isDone )
                {
                    yield return null;
                }

                // successful download, so save it off in the cache
                mcachedProfileImage = getImageWWW.texture;
            }
        }
    }

    // -------------------------------------------------------------------
    // Name : EnumerateSocialContacts
    // Desc : Retrieve all the social contacts for this social network.
    // -------------------------------------------------------------------
    public System.Collections.IEnumerator EnumerateSocialContacts()
    {
        yield break;
    }

    // -------------------------------------------------------------------
    // Name : GetSocialContacts
    // Desc : Get a list of the user's social contacts that's filtered
    //        by the provided contacts filter parameters.
    // -------------------------------------------------------------------
    public List<BackendFriend> GetSocialContacts(SocialNetwork.ContactsFilterParameter[] requirements)
    {
        // Returns null whether or not the user is signed in.
        return null;
    }

    // -------------------------------------------------------------------
    // Name : UpdateAchievements
    // -------------------------------------------------------------------
    public void UpdateAchievements()
    {
        // Nothing is reported while signed out or when the backend has no achievement list.
        if ( Active() == false )
        {
            return;
        }

		if ( GameSession.Profile.Backend.Achievements == null )
		{
			return;
		}
        
        foreach ( BackendAchievement achievement in GameSession.Profile.Backend.Achievements )
        {
			// Backend achievements with no Play id are ignored.
			if (googleAchievementsLookupTable.ContainsKey (achievement.Name) == false)
			{
				continue;
			}

            string gpAchievement = googleAchievementsLookupTable[achievement.Name];

            bool needsUpdate = false;
            double socialProgress = 0d;
            // A known id is reported only if it is not complete and its progress changed. For
            // example, cached 50 with backend 75 reports 75 and caches 75, while an id already in
            // CompletedAchievements is skipped. An id not seen before is added and reported.
            if ( LatestAchievements.TryGetValue( gpAchievement, out socialProgress ) == true )
            {
                if (( CompletedAchievements.Contains( gpAchievement ) == false ) && ( socialProgress != achievement.Progress ))
                {
                    needsUpdate = true;
                }
            }
            else
            {
                // Added with the raw value, then overwritten below with the float-rounded value.
                LatestAchievements.Add( gpAchievement, achievement.Progress );
                needsUpdate = true;
            }

            if ( needsUpdate == true )
            {
                // The float cast keeps the cached value consistent with the values loaded at
                // login.
                socialProgress = (float) achievement.Progress;
                LatestAchievements[ gpAchievement ] = socialProgress;

                // Progress of 100 or more marks the achievement finished, so it is not reported
                // again even if the backend value changes later.
                if ( socialProgress >= 100.0f ) 
                {
                    CompletedAchievements.Add( gpAchievement );
                }

                // The cache is updated before the report returns, so a failed report is retried
                // only when the progress changes again.
                Social.ReportProgress( gpAchievement, socialProgress, (bool result) =>
                    {
                        if ( result == true )
                        {
                            Debug.Log(string.Format("GooglePlay achievement {0} SUCCESSFULLY awarded {1} progress!", gpAchievement, socialProgress ));
                        }
                        else
                        {
                            Debug.Log(string.Format("GooglePlay achievement {0} FAILED to be awarded {1} progress!", gpAchievement, socialProgress ));
                        }
                    });
            }
        }
    }

    // -------------------------------------------------------------------
    // Name : ShowAchievements
    // -------------------------------------------------------------------
    public void ShowAchievements()
    {
        if ( Active() == false )
        {
            return;
        }

        Debug.Log("Calling Social.ShowAchievementsUI()");
        // Only reached when signed in.
        Social.ShowAchievementsUI();
    }
    #endregion

    #region PrivateInterface
    /// <summary>
    /// Clears the pending handler; signs out and clears IsGooglePlayActive only if a user is signed
    /// in. The achievement caches and the profile image are kept.
    /// </summary>
    private void Reset()
    {
        mLoginCompletionHandler = null;

        if ( Active() == true )
        {
            GooglePlayGames.PlayGamesPlatform socialPlayGames = (GooglePlayGames.PlayGamesPlatform) Social.Active;
            socialPlayGames.SignOut();

            PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = false;
            PlayerGameSettingsManager.Instance.Save();
        }
    }
    #endregion
}
