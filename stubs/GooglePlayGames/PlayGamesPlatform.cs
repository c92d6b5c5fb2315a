// Stand-in for the Google Play Games plugin's PlayGamesPlatform: a social platform that never signs in.
// Activate makes it Social.Active; every sign-in answers false and nothing is reported.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Activate()
		{
			var platform = new PlayGamesPlatform();
			Social.Active = platform;
			return platform;
		}

		public ILocalUser localUser => this;
		public bool authenticated => false;
		public string userName => string.Empty;
		public string id => string.Empty;
		public Texture2D image => null;

		public void Authenticate(Action<bool> callback)
		{
			callback?.Invoke(false);
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			callback?.Invoke(false);
		}

		public string GetUserImageUrl()
		{
			return null;
		}

		public void SignOut()
		{
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback?.Invoke(new IAchievement[0]);
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			callback?.Invoke(false);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			callback?.Invoke(false);
		}

		public void ShowAchievementsUI()
		{
		}
	}
}
