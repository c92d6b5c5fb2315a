/*
 * Fills in a friend row from a BackendFriend. It sets the display name and, when activity is
 * recorded, the last-played time, wins, losses and league icon. It then takes a friend name and
 * avatar from the first social account found in a fixed brand order. A Facebook avatar is fetched
 * through the image cache coroutine, and the result is stored on the friend's display data.
 * OnDestroy later destroys that stored Facebook texture. InitializeAsynchronous must be run as a
 * coroutine, because the Facebook branch yields.
 */
using UnityEngine;
using System.Collections;

public class FriendVisual : MonoBehaviour
{
	/// <summary>
	/// Loaded with Resources.Load and used as the fallback avatar.
	/// </summary>
	private const string kUnknownAvatarImageName = "Avatar_Unknown_Small";
	
    [SerializeField]
    private UILabel m_displayName;
    [SerializeField]
    private UILabel m_friendName;
    [SerializeField]
    private UITexture m_texture;

    [SerializeField]
    private UILabel m_wins;

    [SerializeField]
    private UILabel m_losses;

    [SerializeField]
    private UISprite m_league;

    [SerializeField]
    private UILabel m_lastPlayed;

    private BackendFriend m_friend;
    
    private Texture2D m_defaultFriendImage;

    public BackendFriend Friend
    {
        get { return m_friend; }
    }

    public IEnumerator InitializeAsynchronous(BackendFriend friend)
    {
		// Order matters here, because the first brand whose display data is non-null wins and the
		// break at the end of the switch ends the loop.
		SocialNetwork.Brand[] brandPrecedence = new SocialNetwork.Brand[] { SocialNetwork.Brand.Facebook, SocialNetwork.Brand.GameCenter, SocialNetwork.Brand.GooglePlay, SocialNetwork.Brand.DallaLio };
        m_friend = friend;

        m_defaultFriendImage = Resources.Load(kUnknownAvatarImageName) as Texture2D;

		Util.TruncateWithEllipses(m_displayName, friend.PublicProfile.DisplayName);
        // DateTimeOffset.MinValue marks a friend with no recorded activity, and in that case all
        // four stat widgets are hidden rather than left blank.
        if (friend.PublicProfile.LastActivity != System.DateTimeOffset.MinValue)
        {
            m_lastPlayed.text = string.Format("Last played {0}", TimeUtil.GetTimeSpan(friend.PublicProfile.LastActivity));
            m_wins.text = friend.PublicProfile.Wins.ToString();
            m_losses.text = friend.PublicProfile.Losses.ToString();
            m_league.spriteName = LeagueInfo.GetLeagueInfoByIndex(friend.PublicProfile.League).SpriteName;
        }
        else
        {
            m_lastPlayed.gameObject.SetActive(false);
            m_wins.gameObject.SetActive(false);
            m_losses.gameObject.SetActive(false);
            m_league.gameObject.SetActive(false);
        }
        
        foreach (SocialNetwork.Brand brand in brandPrecedence)
        {
			BackendFriendDisplayData displayData = friend.GetAccountDisplayData(brand);
            if (displayData != null)
            {
                Util.TruncateWithEllipses(m_friendName, displayData.Name);
                
                switch (brand)
                {
                    case SocialNetwork.Brand.GameCenter:
                        m_texture.mainTexture = displayData.Image;
                        break;
                        
                    case SocialNetwork.Brand.GooglePlay:
                        m_texture.mainTexture = displayData.Image;
                        break;
                        
                    case SocialNetwork.Brand.Facebook:
                        string accountId = friend.GetAccountId(brand);
                        Texture returnTexture = null;
                        
                        
						if (!string.IsNullOrEmpty(accountId))
						{
							// For example, account id "123" gives the cache key "fb:123".
							string fbKey = string.Format("{0}{1}", "fb:", accountId);

							bool doneLoading = false;
							
							// The default avatar is passed to the cache along with the key. After
							// the cache coroutine finishes, the loop below waits a frame at a time
							// until the result delegate has actually run.
							yield return ImageCache.Instance.StartCoroutine(ImageCache.Instance.GetImageAsync("social", fbKey, m_defaultFriendImage, ImageCache.LoadType.FileThenOnline, SocialNetworkFacebook.FriendImageLoader, delegate(Texture resultTexture)
							{
								returnTexture = resultTexture;
								doneLoading = true;
							}));
							
							while (!doneLoading)
							{
								yield return new WaitForEndOfFrame();
							}
							
							if (returnTexture != null)
							{
								if (m_texture != null)
								{
									displayData.Image = returnTexture;
									m_texture.mainTexture = returnTexture;
								}
								else
								{
									Destroy(returnTexture);
									returnTexture = null;
								}
							}
						}

                        break;
                    case SocialNetwork.Brand.DallaLio:
                        displayData.Image = m_defaultFriendImage;
                        m_texture.mainTexture = displayData.Image;
                        break;          
                }
                
                // Leaves the foreach, so only one brand's name and image are ever applied.
                break;
            }
        }
    }

    private void OnDestroy()
    {
        if (m_friend != null)
        {
			// Only the Facebook image is destroyed and cleared here, because that is the one this
			// class assigns from the image cache; images from other brands are left alone.
			BackendFriendDisplayData facebookDisplayData = m_friend.GetAccountDisplayData(SocialNetwork.Brand.Facebook);
			if (facebookDisplayData != null && null != facebookDisplayData.Image)
            {
                Destroy(facebookDisplayData.Image);
				facebookDisplayData.Image = null;
            }
        }
    }
}
