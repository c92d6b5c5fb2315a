// Stand-in for Prime31's Facebook plugin (FacebookAndroid, Prime31.Facebook, FacebookManager, P31Error,
// HTTPVerb). A sign-in service that is never signed in: no session, an empty access token, log-in and
// reauthorisation end in their failure events, Graph calls answer with an error and no result, and the share
// dialogs asked for are kept (nothing is shown).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookSessionDefaultAudience
{
	Friends
}

public static class FacebookAndroid
{
	public static void init(bool printDebugInfo)
	{
	}

	public static string getAccessToken()
	{
		return string.Empty;
	}

	public static object getSessionPermissions()
	{
		return new List<object>();
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Prime31.FacebookManager.Fail(false);
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		Prime31.FacebookManager.Fail(true);
	}

	public static void logout()
	{
	}

	public static readonly List<Dictionary<string, object>> ShareDialogs = new List<Dictionary<string, object>>();

	public static void showFacebookShareDialog(Dictionary<string, object> parameters)
	{
		ShareDialogs.Add(parameters);
	}
}

namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST
	}

	public class P31Error
	{
		public P31Error(string message)
		{
			this.message = message;
		}

		public string message { get; private set; }
	}

	public class FacebookFriend
	{
		public string id;
		public string name;
	}

	public class FacebookFriendsResult
	{
		public List<FacebookFriend> data;
	}

	public class FacebookMeResult
	{
		public string id;
		public string name;
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		internal static void Fail(bool reauthorization)
		{
			var error = new P31Error("not signed in");
			(reauthorization ? reauthorizationFailedEvent : loginFailedEvent)?.Invoke(error);
		}
	}

	public class Facebook
	{
		const string kNoSession = "not signed in";

		public static readonly Facebook instance = new Facebook();

		public void getMe(Action<string, FacebookMeResult> completionHandler)
		{
			completionHandler(kNoSession, null);
		}

		public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
		{
			completionHandler(kNoSession, null);
		}

		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
		{
			completionHandler(kNoSession, null);
		}

		public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
		{
			completionHandler(null);
		}
	}
}
