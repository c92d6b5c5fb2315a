/*
 * Keeps a Facebook session behind the ISocialNetwork interface as a lazily created singleton,
 * driving the Prime31 Android Facebook plugin. Login, friend enumeration and likes each start an
 * asynchronous plugin call, then yield once per frame until a callback or event handler flips a
 * flag, so callers must run them as coroutines. The constructor subscribes the session handlers;
 * the success handler fills the token, id, name and picture, and login failures call Reset, which
 * clears every cached value and the friend list. The getters return stored values only while
 * mActive is true, and neutral values otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SocialNetworkFacebook.cs
/// </summary>
public class SocialNetworkFacebook : ISocialNetwork
{
    /// <summary>
    /// Fields and Properties
    /// </summary>
    public const string kFacebookUserPictureKeyPrefix = "fb:";
    /// <summary>
    /// Minimum gap between friend queries; EnumerateSocialContacts returns at once when called
    /// sooner than this after the last response.
    /// </summary>
    private const float kFriendsRefreshPeriodSeconds = 30f;

    // List containing all the contacts on the social network that are
    // also connected to the game.
    private List< BackendFriend > mFriends = null;

    // Internal Facebook login status
    private bool        mActive                             = false;
    /// <summary>
    /// Read from the plugin when the session opens and exposed only while mActive is true; Reset
    /// sets it to an empty string rather than null.
    /// </summary>
    private string      mAuthorizationToken                 = null;
    /// <summary>
    /// Null until the profile request succeeds and again after Reset, yet GetAccountId returns it
    /// whenever mActive is true, which is already the case while that request is pending.
    /// </summary>
    private AccountId   mUserId                             = null;
    private string      mUserName                           = null;
    /// <summary>
    /// Assigned asynchronously by LoadProfilePicture; Reset destroys the texture before dropping
    /// the reference.
    /// </summary>
    private Texture2D   mProfilePicture                     = null;
    /// <summary>
    /// Login polls this each frame; the profile callback in MobileFacebookLoginSucceeded and the
    /// failure handlers clear it to end that wait.
    /// </summary>
    private bool        mLoginInProgress                    = false;
    /// <summary>
    /// Blocks overlapping friend queries and is the flag EnumerateSocialContacts polls; it is
    /// cleared when the backend profile pass ends or when Facebook returns no data.
    /// </summary>
    private bool        mFriendRetrievalActive              = false;
    /// <summary>
    /// With -60 the first check passes at once: at realtimeSinceStartup 0.5 the elapsed value is
    /// 0.5 - (-60) = 60.5, which is over 30.
    /// </summary>
    private float       mFriendsRetrievalTimePrevious       = -60f;     // Initialize this so we query on start up

    /// <summary>
    /// Set only while Login waits; the handlers pass it an empty string on success or an error
    /// message on failure.
    /// </summary>
    System.Action< string > mLoginCompletionHandler = null;

    /// <summary>
    /// Created on the first read of Instance, which also runs Initialize and its event
    /// subscriptions.
    /// </summary>
    private static SocialNetworkFacebook mInstance;

    #region PublicInterface
    // -------------------------------------------------------------------
    // Name : SocialNetworkFacebook
    // -------------------------------------------------------------------
    private SocialNetworkFacebook()
    {
        // Initialize has to come first because it creates the friend list that Reset iterates.
        Initialize();
    }

    // -------------------------------------------------------------------
    // Name : Instance
    // Desc : Get the singleton.
    // -------------------------------------------------------------------
    public static SocialNetworkFacebook Instance
    {
        get
        {
            if ( mInstance == null )
            {
                mInstance = new SocialNetworkFacebook();
            }

            return mInstance;
        }
    }

    // -------------------------------------------------------------------
    // Name : FriendImageLoader
    // Desc : Load the profile picture of the target friend, using the url 
    //        provided.  This loads from Facebook rather than from the cache.
    // -------------------------------------------------------------------
    public static IEnumerator FriendImageLoader( string group, string key, System.Action< ImageCache.ImageLoaderResult > resultCallback )
    {
        // Strips the prefix from the cache key to get the Facebook user id, e.g. "fb:12345" gives
        // "12345"; a key shorter than the prefix makes Remove throw.
        string userId = key.Remove( 0, SocialNetworkFacebook.kFacebookUserPictureKeyPrefix.Length );
        bool done = false;

        // The texture arrives in a callback, which wraps it and hands it to the cache before
        // setting done, so the coroutine ends only after the result has been delivered.
        Prime31.Facebook.instance.fetchProfileImageForUserId( userId, (Texture2D resultTexture) =>
            {
                ImageCache.ImageLoaderResult result = new ImageCache.ImageLoaderResult();
                result.Value = resultTexture;
                resultCallback( result );
                done = true;
            });

        // The loop keeps running for as long as the fetch callback has not fired.
        while ( !done )
        {
            yield return new WaitForEndOfFrame();
        }
    }

    // -------------------------------------------------------------------
    // Name : GetBrand
    // Desc : Get the 'Brand' of this object.
    // -------------------------------------------------------------------
    public SocialNetwork.Brand GetBrand()
    {
        return SocialNetwork.Brand.Facebook;
    }

    // -------------------------------------------------------------------
    // Name : GetBrandName
    // Desc : Get the name of the 'Brand' of this object.
    // -------------------------------------------------------------------
    public string GetBrandName()
    {
        return "Facebook";
    }

    // -------------------------------------------------------------------
    // Name : Login
    // Desc : Attempt to login to this social network.
    // -------------------------------------------------------------------
    public System.Collections.IEnumerator Login( string cachedAuthenticationToken, System.Action< string > completionHandler )
    {
        Debug.Log( "Starting Facebook login!!!" );

        // Both fields are set before the plugin call because the session handlers read them when
        // the login finishes.
        mLoginInProgress        = true;
        mLoginCompletionHandler = completionHandler;
        
        // Only the friends read permission is asked for here; publishing permission is requested
        // separately, in Like.
        FacebookAndroid.loginWithReadPermissions(new string[] {
            "user_friends"
        });

        // Ends once the profile callback or MobileFacebookLoginFailed clears mLoginInProgress;
        // both invoke the completion handler before that.
        while ( mLoginInProgress )
        {
            yield return new WaitForEndOfFrame();
        }
        // Re-authorization success also runs MobileFacebookLoginSucceeded, so dropping the handler
        // keeps later events from calling back into a finished login.
        mLoginCompletionHandler = null;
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
        // Reset logs out of the plugin only if a session or login is under way, but it clears the
        // local state and friends every time.
        Reset();

        if ( completionHandler != null )
        {
            // An empty string means success, the same convention the login handlers use.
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
        return mActive;
    }

    // -------------------------------------------------------------------
    // Name : GetAccessToken
    // Desc : The access token. 
    // -------------------------------------------------------------------
    public string GetAccessToken()
    {
        // This getter and the three after it return empty or default values instead of stale data
        // when no session is active, so callers need not check Active first.
        return ( mActive ? mAuthorizationToken : string.Empty ); 
    }

    // -------------------------------------------------------------------
    // Name : GetUsername
    // Desc : The user name
    // -------------------------------------------------------------------
    public string GetUsername()
    {
        return ( mActive ? mUserName : string.Empty ); 
    }

    // -------------------------------------------------------------------
    // Name : GetAccountId
    // Desc : The user's account id.
    // -------------------------------------------------------------------
    public AccountId GetAccountId()
    {
        return ( mActive ? mUserId : AccountId.Default ); 
    }

    // -------------------------------------------------------------------
    // Name : GetProfilePicture
    // Desc : The user's profile picture.
    // -------------------------------------------------------------------
    public Texture2D GetProfilePicture()
    {
        return ( mActive ? mProfilePicture : null ); 
    }

    // -------------------------------------------------------------------
    // Name : EnumerateSocialContacts
    // Desc : Retrieve all the social contacts for this social network.
    // -------------------------------------------------------------------
    public System.Collections.IEnumerator EnumerateSocialContacts()
    {
        // A query starts only when none is running and more than 30 seconds have passed since the
        // last response. For example, with the last response at 100 s, a call at 125 s gives 25,
        // which is not over 30, so the cached list stays as it is.
        if ( ( mFriendRetrievalActive == false ) && ( Time.realtimeSinceStartup - mFriendsRetrievalTimePrevious > SocialNetworkFacebook.kFriendsRefreshPeriodSeconds ) )
        {
            mFriendRetrievalActive = true;

            // The callback rebuilds mFriends from scratch: it clears the list, then adds one entry
            // for each friend returned.
            Prime31.Facebook.instance.getFriends( (message, friendsResult) =>
                {
                    mFriends.Clear();

                    if ( ( friendsResult != null ) && ( friendsResult.data != null ) )
                    {
                        foreach ( Prime31.FacebookFriend friend in friendsResult.data )
                        {
                            BackendFriend target = new BackendFriend();
                            // Each entry gets only the Facebook id and name, starts Offline and
                            // has no image; the picture is loaded later through
                            // LoadBackendFriendPicture.
                            target.PublicProfile.FacebookAccountId = new AccountId( friend.id );
                            target.AddSocialNetworkDisplayData( SocialNetwork.Brand.Facebook, new BackendFriendDisplayData( friend.name, string.Empty, null ) );
                            target.OnlineState = UnityEngine.SocialPlatforms.UserState.Offline;
                            mFriends.Add( target );
                        }
                        // Backend profiles are fetched on a separate coroutine, and
                        // mFriendRetrievalActive stays true until it finishes, so the wait below
                        // covers both the Facebook step and the backend step.
                        CoroutineKeeper.Instance().StartCoroutine( SocialNetworkUtils.GetBackEndFriendProfiles( mFriends, this.GetBrand(), () =>
                            {
                                mFriendRetrievalActive = false;
                            } ) );
                    }
                    else
                    {
                        // With no data the wait ends at once and the list is left empty.
                        mFriendRetrievalActive = false;
                    }

                    // The timestamp is taken when the response arrives, even an empty one, so the
                    // next query still waits out the full period.
                    mFriendsRetrievalTimePrevious = Time.realtimeSinceStartup;
                } );

            while ( mFriendRetrievalActive )
            {
                yield return new WaitForEndOfFrame();
            }
        }
        yield break;
    }

    // -------------------------------------------------------------------
    // Name : GetSocialContacts
    // Desc : Get a list of the user's social contacts that's filtered
    //        by the provided contacts filter parameters.
    // -------------------------------------------------------------------
    public List< BackendFriend > GetSocialContacts( SocialNetwork.ContactsFilterParameter[] requirements )
    {
        // Returns null rather than an empty list when inactive; the filtering itself is done by
        // SocialNetworkUtils over the cached list.
        return mActive ? SocialNetworkUtils.FilterContactsList( mFriends, requirements ) : null;
    }

    // -------------------------------------------------------------------
    // Name : UpdateAchievements
    // -------------------------------------------------------------------
    public void UpdateAchievements()
    {
    }

    // -------------------------------------------------------------------
    // Name : Like
    // -------------------------------------------------------------------
    public System.Collections.IEnumerator Like( string objectIdentifier, System.Action< bool > onLikeCompleted )
    {
        // An empty id reports false without any network request.
        if ( string.IsNullOrEmpty( objectIdentifier ) )
        {
            onLikeCompleted( false );
            yield break;
        }

        // The like request needs publish_actions, so a session without it first asks the user to
        // re-authorize with publish permission.
        if ( !( (List< object >) FacebookAndroid.getSessionPermissions() ).Contains( "publish_actions" ) )
        {
            bool done = false;
            // These local handlers only end the wait and do not tell success from failure; the
            // like request is sent either way, and the final DoesUserLike check decides the
            // reported result.
            System.Action onReauthSuccess = (() =>
            {
                done = true;
            });
            
            System.Action<Prime31.P31Error> onReauthFailed = ((Prime31.P31Error error) =>
            {
                done = true;
            });
            
            // Subscribed only for this wait and removed right after it. The handlers added in
            // Initialize fire on the same events, so a failure here also shows the logout alert.
            Prime31.FacebookManager.reauthorizationSucceededEvent += onReauthSuccess;
            Prime31.FacebookManager.reauthorizationFailedEvent += onReauthFailed;
            
            FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions" }, FacebookSessionDefaultAudience.Friends);

            while ( !done )
            {
                yield return new WaitForEndOfFrame();
            }
            Prime31.FacebookManager.reauthorizationSucceededEvent -= onReauthSuccess;
            Prime31.FacebookManager.reauthorizationFailedEvent -= onReauthFailed;

        }

        bool returned = false;
        // The request path comes from a format string with the object id substituted.
        string requestString = string.Format( OnlineDefines.FacebookAPIDefinitions.Like_GraphRequestString, objectIdentifier );
        Debug.Log( "FB, POST: " + requestString );
        // Both the error and the response are ignored; only the arrival of a reply is tracked.
        Prime31.Facebook.instance.graphRequest( requestString, Prime31.HTTPVerb.POST, ( error, obj) =>
        {
            returned = true;
        });

        while ( !returned )
        {
            yield return new WaitForEndOfFrame();
        }

        // Finally, let's make sure that the add applied...
        yield return CoroutineKeeper.Instance().StartCoroutine( DoesUserLike( objectIdentifier, onLikeCompleted ) );
    }

    /// <summary>
    /// Reports true only when the reply is a dictionary with a non-empty value at the configured
    /// JSON path; a null, non-dictionary or error reply gives false.
    /// </summary>
    public System.Collections.IEnumerator DoesUserLike( string objectIdentifier, System.Action< bool > onLikeCompleted )
    {
        if ( string.IsNullOrEmpty( objectIdentifier ) )
        {
            onLikeCompleted( false );
            yield break;
        }

        bool returned = false;
        object returnedObject = null;
        string requestString = string.Format( OnlineDefines.FacebookAPIDefinitions.DidLike_GraphRequestString, objectIdentifier );
        Debug.Log( "FB, GET: " + requestString );

        Prime31.Facebook.instance.graphRequest( requestString, Prime31.HTTPVerb.GET, ( error, obj ) =>
        {
            returned = true;
            returnedObject = obj;
        });

        while ( !returned )
        {
            yield return new WaitForEndOfFrame();
        }

        bool answer = false;
        // A reply that is not a dictionary, including null, leaves answer false.
        Dictionary< string, object > jsonMap = returnedObject as Dictionary< string, object >;
        if ( jsonMap != null )
        {
            // GetDeepJsonData walks the configured path, and any non-empty string found there
            // counts as liked.
            string returnedObjectIdentifier = Util.GetDeepJsonData< string >( jsonMap, OnlineDefines.FacebookAPIDefinitions.DidLike_JsonResponseSearchString, data => { return data.ToString(); } );
            answer = ( !string.IsNullOrEmpty( returnedObjectIdentifier ) );
        }
        onLikeCompleted( answer );
    }

    // -------------------------------------------------------------------
    // Name : ShareGame
    // Desc : Create a post about the completed game.
    // -------------------------------------------------------------------
    public void ShareGame( BackendGameHeader header, string mapName )
    {
        // Any exception while building the post, such as a player id missing from header.Players,
        // is caught and discarded, so no dialog appears and the caller gets no signal.
        try
        {
            // Create a copy of the parameters so we can tailor them...
            Dictionary< string, object > parameters = new Dictionary< string, object >( OnlineDefines.FacebookAPIDefinitions.ShareGame_Parameters );
            AccountId localId = GameSession.LocalAccountId;

            // Names come from the header's player table, keyed by account id; only the first
            // opponent is named in the post.
            string localName    = header.Players[ localId ].DisplayName;
            AccountId opponentId = header.GetFirstOpponentOf( localId );
            string opponentName = header.Players[ opponentId ].DisplayName;

            // The template's name entry is a format string: {0} gets the local player's name and
            // {1} the opponent's. Because the dictionary was copied first, the shared template
            // stays unchanged.
            parameters[ "name" ] = string.Format( parameters[ "name" ].ToString(), localName, opponentName );

            // and Go!
            FacebookAndroid.showFacebookShareDialog( parameters );
        }
        catch ( System.Exception )
        {
        }
    }

    // -------------------------------------------------------------------
    // Name : ShareLevelUp
    // -------------------------------------------------------------------
    public void ShareLevelUp(AvatarDefinition avatarDefinition, int level)
    {
        // Same pattern as ShareGame: copy the template, fill it in and show the dialog, with any
        // exception swallowed.
        try
        {
            // Create a copy of the parameters so we can tailor them...
            Dictionary< string, object > parameters = new Dictionary< string, object >( OnlineDefines.FacebookAPIDefinitions.LevelUp_Parameters );

            // Now update them...
            object url;
            // The avatar's image URL replaces the template picture only when one is defined for
            // its item id.
            if ( OnlineDefines.FacebookAPIDefinitions.AvatarImageURLS.TryGetValue( avatarDefinition.ItemId, out url ) )
            {
                parameters[ "picture" ] = url;
            }
            // Fills {0} with the player's display name, {1} with the avatar's localized name
            // looked up by avatar id, and {2} with the level as text.
            parameters[ "name" ] = string.Format( parameters[ "name" ].ToString(), GameSession.Profile.Backend.DisplayName, LocalizationManager.Instance.GetString( ResourceDefinitionDB< AvatarDefinition, AvatarDefinitionDB >.Instance().FindById( avatarDefinition.Id ).DisplayName ), level.ToString() );

            // and Go!
            FacebookAndroid.showFacebookShareDialog( parameters );
        }
        catch ( System.Exception )
        {
        }
    }

    // -------------------------------------------------------------------
    // Name : ShareLeagueUp
    // -------------------------------------------------------------------
    public void ShareLeagueUp( LeagueInfoItem league )
    {
        try
        {
            // Create a copy of the parameters so we can tailor them...
            Dictionary< string, object > parameters = new Dictionary< string, object >( OnlineDefines.FacebookAPIDefinitions.LeagueUp_Parameters );

            // Now update them...
            object url;
            // The league's image URL replaces the template picture only when one exists for the
            // league id.
            if ( OnlineDefines.FacebookAPIDefinitions.LeagueImageURLs.TryGetValue( league.Id, out url ) )
            {
                parameters[ "picture" ] = url;
            }
            // {0} gets the player's display name and {1} the league name.
            parameters[ "name" ] = string.Format( parameters[ "name" ].ToString(), GameSession.Profile.Backend.DisplayName, league.Name );

            // and Go!
            FacebookAndroid.showFacebookShareDialog( parameters );
        }
        catch ( System.Exception )
        {
        }
    }

    // -------------------------------------------------------------------
    // Name : PostFromChallengeFriendsScreen
    // -------------------------------------------------------------------
    public void PostFromChallengeFriendsScreen()
    {
        // The shared template is passed directly; no copy is needed because nothing in it is
        // changed.
        FacebookAndroid.showFacebookShareDialog( OnlineDefines.FacebookAPIDefinitions.ChallengeFriends_Parameters );
    }
    #endregion

    #region PrivateInterface
    // -------------------------------------------------------------------
    // Name : Initialize
    // -------------------------------------------------------------------
    private void Initialize()
    {
        // The list must exist before Reset, which iterates it.
        mFriends = new List< BackendFriend >();
        // No plugin logout happens here, since mActive and mLoginInProgress start false; the call
        // only sets the initial empty values.
        Reset();

        FacebookAndroid.init(true);

        Prime31.FacebookManager.sessionOpenedEvent          += MobileFacebookLoginSucceeded;
        Prime31.FacebookManager.loginFailedEvent            += MobileFacebookLoginFailed;
        // Re-authorization success runs the same handler as a new session, which refreshes the
        // token and the profile.
        Prime31.FacebookManager.reauthorizationSucceededEvent += MobileFacebookLoginSucceeded;
        Prime31.FacebookManager.reauthorizationFailedEvent += MobileFacebookReauthorizationFailed;

    }

    // -------------------------------------------------------------------
    // Name : Reset
    // -------------------------------------------------------------------
    private void Reset()
    {
        // Logging out of the plugin only when a session or login exists avoids calling it at
        // startup.
        if ( mActive || mLoginInProgress )
        {
            FacebookAndroid.logout();
        }

        // Each friend's picture is unloaded before the list is cleared.
        foreach ( BackendFriend friend in mFriends )
        {
            UnloadBackendFriendPicture( friend );
        }
        mFriends.Clear();

        mActive                             = false;
        mLoginInProgress                    = false;
        mFriendRetrievalActive              = false;
        mFriendsRetrievalTimePrevious       = -60f;     // Initialize this so we query on start up
        mLoginCompletionHandler             = null;
        mAuthorizationToken                 = string.Empty;
        mUserId                             = null;
        mUserName                           = string.Empty;
        if ( null != mProfilePicture )
        {
            // Destroy frees the texture delivered by the plugin, and the reference is cleared so
            // GetProfilePicture cannot hand it out afterwards.
            UnityEngine.Object.Destroy( mProfilePicture );
            mProfilePicture                 = null;
        }

    }

    // -------------------------------------------------------------------
    // Name : LoadProfilePicture
    // -------------------------------------------------------------------
    private void LoadProfilePicture()
    {
        // Needs mUserId, so it is called only from the successful profile callback;
        // GetProfilePicture returns null until the texture arrives.
        Prime31.Facebook.instance.fetchProfileImageForUserId( mUserId.ToString(), ( texture ) =>
            {
                 mProfilePicture = texture;
            });
    }

    // -------------------------------------------------------------------
    // Name : LoadBackendFriendPicture
    // -------------------------------------------------------------------
    public void LoadBackendFriendPicture( BackendFriend beFriend, System.Action callback )
    {
        // Retrieve the image from Facebook
        if ( mActive )
        {
            // When inactive there is no fetch and the callback is never invoked. The texture is
            // stored on the Facebook display data that EnumerateSocialContacts attached to the
            // friend.
            Prime31.Facebook.instance.fetchProfileImageForUserId( beFriend.PublicProfile.FacebookAccountId.ToString(), ( texture ) =>
                {
                    BackendFriendDisplayData fbData = beFriend.GetAccountDisplayData( SocialNetwork.Brand.Facebook );
                    fbData.Image = texture;

                    if ( callback != null )
                    {
                        callback();
                    }
                });
        }
    }

    // -------------------------------------------------------------------
    // Name : UnloadBackendFriendPicture
    // -------------------------------------------------------------------
    public void UnloadBackendFriendPicture( BackendFriend beFriend )
    {
    }

    // -------------------------------------------------------------------
    // Name : MobileFacebookLoginSucceeded
    // -------------------------------------------------------------------
    private void MobileFacebookLoginSucceeded()
    {
        // The session counts as active from this point, before the profile reply fills in the id
        // and name.
        mActive = true;
        mAuthorizationToken = FacebookAndroid.getAccessToken();

        // On a reply the id and name are stored and the picture load starts. On a null reply the
        // completion handler still receives an empty string, and Reset then undoes the session.
        Prime31.Facebook.instance.getMe( ( message, meResult ) =>
        {
            bool resetOnFailure = false;
            if ( meResult != null )
            {
                mUserId = new AccountId( meResult.id );
                mUserName = meResult.name;
                LoadProfilePicture();
            }
            else
            {
                resetOnFailure = true;
            }
            // Clearing this ends Login's wait loop on its next frame.
            mLoginInProgress = false;

            if ( mLoginCompletionHandler != null )
            {
                mLoginCompletionHandler( string.Empty );
            }

            if ( resetOnFailure == true )
            {
                Reset();
            }
        });
    }

    // -------------------------------------------------------------------
    // Name : MobileFacebookLoginFailed
    // -------------------------------------------------------------------
    private void MobileFacebookLoginFailed( Prime31.P31Error p31Error )
    {
        // The handler gets this fixed text; details from p31Error are not passed on.
        string errorMessage = "Facebook login failed!";
        mLoginInProgress = false;

        if ( mLoginCompletionHandler != null )
        {
            mLoginCompletionHandler( errorMessage );
        }

        // Reset runs after the handler call because it sets mLoginCompletionHandler to null.
        Reset();
    }
    /// <summary>
    /// Ends any pending login wait and shows an alert. State is reset only when the alert's
    /// callback runs, so the session stays marked active until then.
    /// </summary>
    private void MobileFacebookReauthorizationFailed( Prime31.P31Error error)
    {
        mLoginInProgress = false;

        //reset Facebook login status
        UI.Alert( "Avast!", "Yer Facebook session has been logged out. Please log in again!", () => 
            { 
                Reset(); 
            } );
    }
    #endregion
}
