using UnityEngine;
using System.Collections;
using static OnlineDefines;


public class LikeButton : MultistateSocialNetworkButton
{
	#region Multistate like overrides
	protected override string DoneString { get { return "Liked."; } }
	protected override string NotDoneString { get { return "Like!"; } }
	#endregion


	private bool m_liked;


	#region MonoBehaviour overrides
	protected override void OnEnable()
	{
		base.OnEnable();
		
		StartCoroutine(Initialize());
	}
	#endregion

	private IEnumerator Initialize()
	{
		// The button stays hidden until the like state is known or the feature turns out to be
		// disabled.
		m_bootyButton.gameObject.SetActive(false);
		
		yield return new WaitForEndOfFrame();
		
		if (!FacebookAPIDefinitions.ShowLikeButtonOnHomeScreen)
		{
			yield break;
		}
		
		//If we've already liked it, just show the button in its liked state
		if (m_liked && SocialNetworkFacebook.Instance.Active())
		{
			SetButtonState(m_liked);
			
			yield break;
		}
		
		// Polls every half second with no limit until the social network becomes active.
		while (!SocialNetworkFacebook.Instance.Active())
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		DoWhirligig();

		//Check what the user's current state for this like is
		yield return StartCoroutine(SocialNetworkFacebook.Instance.DoesUserLike(FacebookAPIDefinitions.StartScreenLikeObject, delegate(bool liked) {m_liked = liked;}));
		
		SetButtonState(m_liked);
	}
	
	protected override IEnumerator OnPressedCoroutine()
	{
		DoWhirligig();
		
		//Take the action of liking the object
		yield return StartCoroutine(SocialNetworkFacebook.Instance.Like(FacebookAPIDefinitions.StartScreenLikeObject, delegate(bool liked) {m_liked = liked;}));
		
		SetButtonState(m_liked);
	}
}
