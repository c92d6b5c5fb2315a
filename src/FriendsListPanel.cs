/*
 * Builds a paged, sorted carousel of the player's social-network friends and lets the player
 * challenge the centered one. Start runs CreateFriendsList, which shows either the share or the
 * Facebook-login button, collects contacts from Facebook and Game Center into m_friends, sorts
 * them, then fills the carousel with one page of up to kFriendsPerPage entries behind a loading
 * prompt. Load-more buttons at either end of a page shift m_friendStartIndex and rebuild the
 * carousel, while Update keeps the next button enabled only when the centered friend has a valid
 * public profile. Connecting to Facebook reruns the whole list build when it completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendsListPanel : Panel
{
	/// <summary>
	/// Chooses which end of a rebuilt page the carousel centers on after paging.
	/// </summary>
	private enum StartListAt
	{
		Front		= 0,
		Back		= 1,
	}
	
	/// <summary>
	/// Page size: each carousel rebuild shows at most this many friends, plus optional previous and
	/// next buttons.
	/// </summary>
	private const int kFriendsPerPage					= 25;
	
	[SerializeField] private FriendVisual m_friendVisualPrefab 			= null;
	[SerializeField] private BootyButton m_loadMoreFriendsVisualPrefab 			= null;
	[SerializeField] private Carousel m_carousel 						= null;
	[SerializeField] private BootyButton m_nextButton 						= null;
	[SerializeField] private BootyButton m_shareButton						= null;
	[SerializeField] private BootyButton m_facebookLoginButton				= null;

	/// <summary>
	/// Index into m_friends of the first friend on the current page; it starts at 0 and changes
	/// only through the load-more handlers.
	/// </summary>
	private int m_friendStartIndex;
	private StartListAt m_friendStartAt;
	
	/// <summary>
	/// Combined contacts from every active network, sorted in place; cleared and refilled on each
	/// list build.
	/// </summary>
	private List<BackendFriend> m_friends;
		
	/// <summary>
	/// Runs every frame so the next button follows whatever child the carousel has centered; a null
	/// center child disables it.
	/// </summary>
	private void Update()
	{
		FriendVisual centerChild = m_carousel.GetCenterChild<FriendVisual>();
		bool isValid = centerChild != null && centerChild.Friend.PublicProfile.Valid();
		m_nextButton.Activated = m_nextButton.Highlighted = isValid;
	}
	
	#region Messy menu setup
	private void Start()
	{
		m_friends = new List<BackendFriend>();
		StartCoroutine(CreateFriendsList());
	}
	
	private void OnEnable()
	{
		m_shareButton.gameObject.SetActive(SocialNetworkFacebook.Instance.Active());
	}
	
	private IEnumerator CreateFriendsList()
	{
		// Both buttons are hidden first so that only one of them, share or login, ends up visible
		// depending on whether Facebook is active.
		m_shareButton.gameObject.SetActive(false);
		m_facebookLoginButton.gameObject.SetActive(false);
		
		if(SocialNetworkFacebook.Instance.Active())
		{
			m_shareButton.gameObject.SetActive(true);
		}
		else
		{
			m_facebookLoginButton.gameObject.SetActive(true);
		}
		LoadingPrompt prompt = UI.Loading("title_loading", "desc_loadingfriends");
		
		// Enumerate, sort and populate must run in this order, because the carousel reads
		// m_friends by index and expects the final sorted list.
		yield return StartCoroutine(EnumerateContactsList());
		SortFriendsList();
		yield return StartCoroutine(PopulateFriendsListCarousel());
		
		prompt.Close();
		yield return StartCoroutine(UI.WaitForPromptToGoAway(prompt));
		
		// An empty list only shows an alert and highlights the share button; no carousel entries
		// exist in that case.
		if(0 == m_friends.Count)
		{
			yield return StartCoroutine(UI.WaitForPromptToGoAway(UI.Alert("title_avast", "desc_nofriends", null)));
			m_shareButton.Highlighted = true;
		}
		
	}
	#endregion
	
	/// <summary>
	/// Repeats the check from Update: only a friend with a valid public profile starts a challenge
	/// match, otherwise an alert is shown.
	/// </summary>
	private void OnNextPressed()
	{
		FriendVisual friend = m_carousel.GetCenterChild<FriendVisual>();
		if(friend != null)
		{
			if(friend.Friend.PublicProfile.Valid())
			{
				MatchBuilder builder = new ChallengeMatchBuilder(friend.Friend.PublicProfile, true);
				builder.Initialize();
			}
			else
			{
				UI.Alert("Avast!", "Your friend appears not to have played Age of Booty online yet!", null);
			}
		}
	}
	
	private void OnSharePressed()
	{
		if(SocialNetworkFacebook.Instance.Active())
		{
			SocialNetworkFacebook.Instance.PostFromChallengeFriendsScreen();
		}
	}
	
	private void OnAoBFacebookPagePressed()
	{
		Application.OpenURL(OnlineDefines.UriAoBFacebookPage);
	}
	
	private void OnConnectWithFacebookPressed()
	{
		string       player             = string.Empty;
		bool         showListingMessage = true;
		bool         offerRetry         = false;
		// Rebuilding the list on completion lets contacts from the newly connected account appear.
		Action       onComplete         = () => { StartCoroutine(CreateFriendsList()); };
		
		StartCoroutine(SocialNetworkUtils.ConnectToSocialNetwork(SocialNetwork.Brand.Facebook, player, showListingMessage, offerRetry, onComplete));
	}
	
	#region Friend Enumerating, Sorting and Instantiation
	private IEnumerator EnumerateContactsList()
	{
		// Its single element is left at its default value and the same array is passed to both
		// networks.
		SocialNetwork.ContactsFilterParameter[] requirements = new SocialNetwork.ContactsFilterParameter[1];
		// Cleared before any waiting, so a rebuild never keeps friends from the previous build.
		m_friends.Clear();
		
		if(SocialNetworkFacebook.Instance.Active())
		{
			// Each network must finish enumerating before its contacts are read; a friend found on
			// both networks is added once per network.
			yield return StartCoroutine(SocialNetworkFacebook.Instance.EnumerateSocialContacts());
			
			List<BackendFriend> facebookFriends = SocialNetworkFacebook.Instance.GetSocialContacts(requirements);
			if(facebookFriends != null && 0 < facebookFriends.Count)
			{
				m_friends.AddRange(facebookFriends);
			}
		}
		if(SocialNetworkGameCenter.Instance.Active())
		{
			yield return StartCoroutine(SocialNetworkGameCenter.Instance.EnumerateSocialContacts());
						
			List<BackendFriend> gameCenterFriends = SocialNetworkGameCenter.Instance.GetSocialContacts(requirements);
			if(gameCenterFriends != null && 0 < gameCenterFriends.Count)
			{
				m_friends.AddRange(gameCenterFriends);
			}
		}
	}
	
	private void SortFriendsList()
	{
		if(0 < m_friends.Count)
		{
			// A friend's display name comes from the first brand in this order that has display
			// data.
			SocialNetwork.Brand[]   	brandPrecedence 		= new SocialNetwork.Brand[]{
																   SocialNetwork.Brand.DallaLio,
																   SocialNetwork.Brand.Facebook,
																   SocialNetwork.Brand.GameCenter,
																   SocialNetwork.Brand.GooglePlay
															   };
			
			// Lower index sorts first; a state missing from the array gets IndexOf -1 and so sorts
			// ahead of Playing.
			UnityEngine.SocialPlatforms.UserState[]	kUserStateRanking		= new UnityEngine.SocialPlatforms.UserState[]{
																					UnityEngine.SocialPlatforms.UserState.Playing,
																					UnityEngine.SocialPlatforms.UserState.Online,
																					UnityEngine.SocialPlatforms.UserState.OnlineAndBusy,
																					UnityEngine.SocialPlatforms.UserState.OnlineAndAway,
																					UnityEngine.SocialPlatforms.UserState.Offline
																				  };
			
				// Friends order by online-state rank, then by display name. Example: a Playing
				// friend (rank 0) precedes an Online one (rank 1); two Offline friends named "Bo"
				// and "Al" order as Al, Bo. A friend with no display data on any brand keeps an
				// empty name, which compares before any non-empty name.
				m_friends.Sort(delegate(BackendFriend friendA, BackendFriend friendB) {
				int stateARank = Array.IndexOf(kUserStateRanking, friendA.OnlineState);
				int stateBRank = Array.IndexOf(kUserStateRanking, friendB.OnlineState);
				int nameOrder;
				
				if(stateARank == stateBRank)
				{
					string nameA = string.Empty;
					string nameB = string.Empty;
					foreach(SocialNetwork.Brand brand in brandPrecedence)
					{
						if(string.IsNullOrEmpty(nameA))
						{
							BackendFriendDisplayData displayData = friendA.GetAccountDisplayData(brand);
							if(displayData != null)
							{
								nameA = displayData.Name;
							}
						}
						if(string.IsNullOrEmpty(nameB))
						{
							BackendFriendDisplayData displayData = friendB.GetAccountDisplayData(brand);
							if(displayData != null)
							{
								nameB = displayData.Name;
							}
						}
					}
					nameOrder = string.Compare(nameA, nameB);
				}
				else
				{
					nameOrder = stateARank < stateBRank ? -1 : 1;
				}
				return nameOrder;
			
			});
		}
	}
	
	private IEnumerator PopulateFriendsListCarousel()
	{
		// Old children are disposed first, so each page is built into an empty carousel.
		yield return StartCoroutine(m_carousel.DisposeAsync());
		
		if(0 < m_friends.Count)
		{
			// Example with 60 friends: start 25 shows both buttons (25 > 0, 50 < 60); start 50
			// shows only previous (75 >= 60) and lists friends 50 to 59.
			bool showPreviousFriends 	= m_friendStartIndex > 0;
			bool showMoreFriends 		= m_friendStartIndex + kFriendsPerPage < m_friends.Count;
			
			GameObject firstFriendItem = null;
			GameObject lastFriendItem = null;
			
			if(showPreviousFriends)
			{
				BootyButton previous = m_carousel.AddChild<BootyButton>(m_loadMoreFriendsVisualPrefab, false);
				previous.SetPrimaryLabel("loadfriends_prev");
				previous.RegisterCallback(LoadPreviousFriends);
				yield return new WaitForEndOfFrame();
			}
			
			for(int friendIndex = m_friendStartIndex; friendIndex < m_friendStartIndex + kFriendsPerPage && friendIndex < m_friends.Count; ++friendIndex)
			{
				BackendFriend beFriend 					= m_friends[friendIndex];
				FriendVisual friendEntry 				= m_carousel.AddChild<FriendVisual>(m_friendVisualPrefab, false);
				// Each entry initializes in its own coroutine, which is not awaited here; the
				// one-frame wait spreads instantiation over frames.
				friendEntry.StartCoroutine(friendEntry.InitializeAsynchronous(beFriend));

				m_carousel.Reposition();
				yield return new WaitForEndOfFrame();
				// The first and last friend entries are kept so the carousel can center on the
				// page edge named by m_friendStartAt.
				if(null == firstFriendItem)
				{
					firstFriendItem = friendEntry.gameObject;
				}
				lastFriendItem = friendEntry.gameObject;
			}
			
			if(showMoreFriends)
			{
				BootyButton next = m_carousel.AddChild<BootyButton>(m_loadMoreFriendsVisualPrefab, false);
				next.SetPrimaryLabel("loadfriends_next");
				next.RegisterCallback(LoadNextFriends);
				yield return new WaitForEndOfFrame();
				
			}
			
			m_carousel.Reposition();
			m_carousel.AddHorizontalBuffers(1.5f);
			m_carousel.CenterOnFirst();
			
			// Overrides the default centering from CenterOnFirst when a friend entry exists.
			if(StartListAt.Front == m_friendStartAt)
			{
				if(null != firstFriendItem)
				{
					m_carousel.CenterOnChild(firstFriendItem);
				}
			}
			else if(null != lastFriendItem)
			{
				m_carousel.CenterOnChild(lastFriendItem);
			}
		}
		
		yield break;
	}
	#endregion
	
	private void LoadPreviousFriends()
	{
		// Example: start 25 becomes 0; start 10 would become -15 and clamp to 0. Back centers on
		// the last friend of the new page.
		m_friendStartIndex -= kFriendsPerPage;
		m_friendStartIndex = Mathf.Max(0, m_friendStartIndex);
		m_friendStartAt = StartListAt.Back;

		StartCoroutine(DoLoadPrevious());
	}
	
	private void LoadNextFriends()
	{
		
		m_friendStartIndex += kFriendsPerPage;
		// The upper clamp keeps the start index inside m_friends; Front centers on the first
		// friend of the new page.
		m_friendStartIndex = Mathf.Min(m_friends.Count - 1, m_friendStartIndex);
		m_friendStartAt = StartListAt.Front;
		
		StartCoroutine(DoLoadNext());
	}
	
	/// <summary>
	/// DoLoadPrevious and DoLoadNext do the same work: show a loading prompt, rebuild the page,
	/// then wait until the prompt has gone.
	/// </summary>
	private IEnumerator DoLoadPrevious()
	{
		LoadingPrompt prompt = UI.Loading("title_loading", "desc_loadingfriends");

		yield return StartCoroutine(PopulateFriendsListCarousel());
		
		prompt.Close();
		yield return StartCoroutine(UI.WaitForPromptToGoAway(prompt));
	}

	private IEnumerator DoLoadNext()
	{
		LoadingPrompt prompt = UI.Loading("title_loading", "desc_loadingfriends");
		
		yield return StartCoroutine(PopulateFriendsListCarousel());
		
		prompt.Close();
		yield return StartCoroutine(UI.WaitForPromptToGoAway(prompt));
	}
}
