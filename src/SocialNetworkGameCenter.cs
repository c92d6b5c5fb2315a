using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SocialNetworkGameCenter.cs
/// </summary>
public class SocialNetworkGameCenter : ISocialNetwork
{
    /// <summary>
    /// Fields and Properties
    /// </summary>
    public static string kCancelledGameCenterLoginError = "Try logging into Game Center from either the 'Game Center' or 'Settings' apps.";

    // List containing all the contacts on the social network that are
    // also connected to the game.
    private List< BackendFriend > mFriends = null;
    private bool mFriendRetrievalActive = false;
    /// <summary>
    /// Starting at -60 seconds makes the first refresh check pass at startup, since the gap is
    /// already over the 30-second period.
    /// </summary>
    private float mFriendsRetrievalTimePrevious = -60f;     // Initialize this so we query on start up
    private const float kFriendsRefreshPeriodSeconds = 30f;

    private static SocialNetworkGameCenter mInstance;

    /// <summary>
    /// Cache of last progress per "GCA_"-prefixed name; UpdateAchievements stores values only and
    /// sends nothing.
    /// </summary>
    private Dictionary<string, double> LatestAchievements = new Dictionary<string, double>();

    #region PublicInterface
    // -------------------------------------------------------------------
    // Name : SocialNetworkGameCenter
    // -------------------------------------------------------------------
    private SocialNetworkGameCenter()
    {
        mFriends                        = new List< BackendFriend >();
        mFriendRetrievalActive          = false;
        mFriendsRetrievalTimePrevious   = -60f;
    }

    // -------------------------------------------------------------------
    // Name : Instance
    // Desc : Get the singleton.
    // -------------------------------------------------------------------
    public static SocialNetworkGameCenter Instance
    {
        get
        {
            if ( mInstance == null )
            {
                mInstance = new SocialNetworkGameCenter();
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
        return SocialNetwork.Brand.GameCenter;
    }

    // -------------------------------------------------------------------
    // Name : GetBrandName
    // Desc : Get the name of the 'Brand' of this object.
    // -------------------------------------------------------------------
    public string GetBrandName()
    {
        return "Game Center";
    }

    // -------------------------------------------------------------------
    // Name : Login
    // Desc : Attempt to login to this social network.
    // -------------------------------------------------------------------
    public System.Collections.IEnumerator Login( string cachedAuthenticationToken, System.Action< string > completionHandler )
    {
        // Login always fails with a fixed message; Active never becomes true on this platform.
        Compiler.Unused( cachedAuthenticationToken );
        if ( completionHandler != null )
        {
            completionHandler( "Game Center is not available on this platform!" );
        }
        yield break;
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
    public System.Collections.IEnumerator Logout( System.Action< string > completionHandler )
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
        // Always false, so every guarded member here returns empty, null, or does nothing.
        return false;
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
        return new AccountId( Active() ? Social.localUser.id : string.Empty );
    }

    // -------------------------------------------------------------------
    // Name : GetProfilePicture
    // Desc : The user's profile picture.
    // -------------------------------------------------------------------
    public Texture2D GetProfilePicture()
    {
        return Active() ? Social.localUser.image : null;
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
    public List<BackendFriend> GetSocialContacts( SocialNetwork.ContactsFilterParameter[] requirements )
    {
        // Active is always false, so this returns null and mFriends is never filtered.
        return Active() ? SocialNetworkUtils.FilterContactsList( mFriends, requirements ) : null;
    }

    // -------------------------------------------------------------------
    // Name : UpdateAchievements
    // -------------------------------------------------------------------
    public void UpdateAchievements()
    {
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
            // Game Center ids are the backend name with a "GCA_" prefix, e.g. "ARR" becomes
            // "GCA_ARR".
            string gcaAchievement = string.Format("GCA_{0}", achievement.Name);

            bool needsUpdate = false;
            double socialProgress = 0d;
            if ( LatestAchievements.TryGetValue( gcaAchievement, out socialProgress ) == true )
            {
                if ( socialProgress != achievement.Progress )
                {
                    needsUpdate = true;
                }
            }
            else
            {
                LatestAchievements.Add( gcaAchievement, achievement.Progress );
                needsUpdate = true;
            }

            if ( needsUpdate == true )
            {
                socialProgress = (float) achievement.Progress;
                LatestAchievements[ gcaAchievement ] = socialProgress;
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
    }

    // -------------------------------------------------------------------
    // Name : Reset
    // -------------------------------------------------------------------
    public void Reset()
    {
    }
    #endregion
}
