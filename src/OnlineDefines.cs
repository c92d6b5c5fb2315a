/*
 * Holds the game's server-driven settings as static state with compiled-in fallbacks, and
 * refreshes them from a JSON file fetched at run time. Download is a coroutine that waits out any
 * earlier download, may check the file's ETag with a HEAD request, then GETs and parses the file.
 * For each section present it replaces the live server addresses, version, URI set, timeouts,
 * Android settings, social-sharing settings, banner ads and tips. The settings classes take a JSON
 * dictionary and fall back to a default for a missing key, so the static properties return usable
 * values before the first download as well. Download and its request callback share the
 * m_downloadActive busy flag and the Initialized flag, and ApplicationVersion.IsCurrent also reads
 * Initialized.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using HTTP;

/// <summary>
/// This script defines structures to be used with Json and
/// a function to download and parse online data files.
/// </summary>

public static class OnlineDefines
{
	/// <summary>
	/// Host and directory are joined by GetUri with no separator, so the host must end with a slash
	/// for the path to come out right.
	/// </summary>
	private const string s_definitionHost = "https://defines.example/";
	private const string s_definitionDirectory = "Hideout/game_server/and.live/v2.0.1/";
	//  Web request to download the OnlineDefines file.
	private static readonly CoroutineWebRequest m_WebRequest = new CoroutineWebRequest("OnlineDefines");
	
	/// <summary>
	///  Custom live server type is the live server type defined by OnlineDefines.
	/// </summary>
	private static Backend.LiveServerType s_liveServerType = Backend.LiveServerType.Undefined;
	
	/// <summary>
	///  Custom live server address is the live server url defined by OnlineDefines.
	/// </summary>
	private static string s_liveServerAddress = null;
	
	/// <summary>
	///  Custom live sync server address is the live server url for turn-based live sync updates.
	/// </summary>
	private static string s_liveSyncServerAddress = null;
	
	/// <summary>
	/// Set only when the downloaded file has a "rate_me_address" key, so it stays null until then.
	/// </summary>
	private static string s_rateTheGameAddress = null;
	
	/// <summary>
	///  AssetBundle URI Root is used to download file listings and resources.
	/// </summary>
	private static string m_AssetBundleUriRoot = null;
	
	/// <summary>
	/// One banner ad entry from an "adlist" array; the constructor throws if "image" is missing or
	/// "displayFor" is not an integer, and Download skips such entries.
	/// </summary>
	public class BannerAdDesc {
		public string m_Title;
		public string m_Message;
		public string m_ImageUrl;
		public string m_OnClick;
		public int m_DisplayFor;
		public BannerAdDesc(Dictionary<string, object> json) {
			m_ImageUrl = json["image"].ToString();
			m_Title = json.ContainsKey ("title") ? json["title"].ToString() : string.Empty;
			m_Message = json.ContainsKey ("message") ? json["message"].ToString() : string.Empty;
			m_OnClick = json.ContainsKey ("onclick") ? json["onclick"].ToString() : string.Empty;
			// With no "displayFor" key the ad gets 1.
			m_DisplayFor = json.ContainsKey ("displayFor") ? int.Parse (json["displayFor"].ToString()) : 1;
		}
	}
	
	/// <summary>
	/// Banner ad lists keyed by placement name, rebuilt by Download whenever the file has an "ads"
	/// section and read through GetAds.
	/// </summary>
	private static readonly Dictionary<string, List<BannerAdDesc>> m_Ads =
		new Dictionary<string, List<BannerAdDesc>>();
		
	/// <summary>
	/// One tip or interstitial entry from a "tiplist" array; "title", "message" and "priority" are
	/// required, and parseTipsJSON drops any entry whose constructor throws.
	/// </summary>
	public class InterstitialDesc {
		public readonly string m_TextureName;
		public readonly string m_S3TextureName;
		public readonly string m_itemId;
		public readonly string m_sprite;
		public readonly float m_spriteScale = 1f;
		public readonly string m_Title;
		public readonly string m_Message;
		public readonly int m_Priority;
		public readonly string m_AdvanceButton;
		public InterstitialDesc(Dictionary<string, object> json) {
			m_TextureName = json.ContainsKey ("texture") ? json["texture"].ToString() : string.Empty;
			m_S3TextureName = json.ContainsKey ("s3_texture") ? json["s3_texture"].ToString() : string.Empty;
			m_itemId = json.ContainsKey ("itemId") ? json["itemId"].ToString() : string.Empty;
			m_sprite = json.ContainsKey ("sprite") ? json["sprite"].ToString() : string.Empty;
			// The field initializer runs before this body, so a missing "spriteScale" keeps 1.
			m_spriteScale = json.ContainsKey ("spriteScale") ? float.Parse (json["spriteScale"].ToString()) : m_spriteScale;
			m_Title = json["title"].ToString();
			m_Message = json["message"].ToString();
			m_Priority = int.Parse (json["priority"].ToString());
			m_AdvanceButton = json.ContainsKey ("advancebutton") ? json["advancebutton"].ToString() : string.Empty;
		}
	}
	
	/// <summary>
	/// Tip lists keyed by category, filled by parseTipsJSON either from the download or from the
	/// bundled default file in GetTips.
	/// </summary>
	private static readonly Dictionary<string, List<InterstitialDesc>> m_Interstitials =
		new Dictionary<string, List<InterstitialDesc>>();
	
	public static Backend.LiveServerType LiveServerType
	{
		get { return s_liveServerType; }
	}
	
	public static string LiveServerAddress
	{
		get { return s_liveServerAddress; }
	}
	
	public static string LiveSyncServerAddress
	{
		get { return s_liveSyncServerAddress; }
	}
	
	public static string RateTheGameAddress
	{
		get { return s_rateTheGameAddress; }
	}

	public static string AssetBundleUriRoot
	{
		get { return m_AssetBundleUriRoot; }
	}

	/// <summary>
	/// Wraps the version string the server reports, so the client can compare it with the build's
	/// own version.
	/// </summary>
	public class ApplicationVersion
	{
		public const string kApplicationVersionKey = "application_version";
		private const string kCurrentVersionKey = "current_version";
		/// <summary>
		/// The build's own version string; the default constructor and a JSON section without
		/// "current_version" both use it, so both count as current.
		/// </summary>
		public const string kVersionCurrent = "AoBT_2.0.1";
		
		public string m_Version;
		
		public ApplicationVersion()
		{
			m_Version = kVersionCurrent;
		}
		
		public ApplicationVersion(Dictionary<string, object> json)
		{
			m_Version = (json.ContainsKey(kCurrentVersionKey)) ?
				json[kCurrentVersionKey].ToString() :
				kVersionCurrent;
		}
		
		/// <summary>
		/// Before the first successful download this returns true, so the client is not told it is
		/// outdated when it has no server data; afterwards it is a case-insensitive comparison with
		/// the build's version.
		/// </summary>
		public bool IsCurrent()
		{
			return Initialized ? string.Equals(m_Version, kVersionCurrent, StringComparison.OrdinalIgnoreCase) : true;
		}
		
		/// <summary>
		/// Returns the part after the last underscore, e.g. "Game_3.4" gives "3.4"; a string with
		/// no underscore comes back whole, and null or empty gives an empty string.
		/// </summary>
		public string GetCosmeticVersion()
		{
			return (!string.IsNullOrEmpty(m_Version)) ? m_Version.Split(new char[] {'_',}).LastOrDefault() : string.Empty;
		}
	}
	
	/// <summary>
	/// Starts as the build's own version; Download replaces it when the file has an
	/// "application_version" section.
	/// </summary>
	private static ApplicationVersion m_ApplicationVersion = new ApplicationVersion();
	
	public static ApplicationVersion AppVersion
	{
		get { return m_ApplicationVersion; }
	}

	/// <summary>
	/// External web addresses and format strings; every field starts from a compiled constant and a
	/// downloaded "network_uris" section can override each one.
	/// </summary>
	public class NetworkURI
	{
		private const string URI_AOB_FORM = "http://forum.game.example";
			
		private const string URI_CREDITS_PAGE = "http://www.studio.example/games/age-of-booty/";
			
		private const string URI_PRIVACY_POLICY = "http://www.game.example/tactics/privacy.html";
		
		private const string URI_TOS = "http://www.game.example/tactics/tos.html";
			
		private const string URI_FACEBOOK_GRAPH = "http://graph.facebook.com";
				
		/// <summary>
		/// The {0} placeholders in these format strings are filled by callers with string.Format,
		/// so a server override must keep the same placeholders.
		/// </summary>
		private const string URI_FACEBOOK_AUTHENTICATE_FORMAT_STRING = 
			"https://graph.facebook.com/me?access_token={0}";
			
		private const string URI_FACEBOOK_DEV_LOGON_FORMAT_STRING = 
			"https://www.facebook.com/dialog/oauth?client_id={0}&redirect_uri=https://www.facebook.com/connect/login_success.html&response_type=token";
			
		private const string URI_FACEBOOK_FRIEND_REQUEST_FORMAT_STRING = 
			"https://graph.facebook.com/{0}/friends?fields=installed";
	
		private const string URI_FACEBOOK_PIC_RETRIEVAL_FORMAT_STRING = 
			"{0}?fields=picture.height(256).width(256)";

		private const string URI_AOB_FACEBOOK_PAGE =
			"http://game.example/facebook";
			
		private const string URI_GOOGLE_ANALYTICS_NO_SSL = "http://www.google-analytics.com";
		
		private const string URI_GOOGLE_ANALYTICS_SSL = "https://ssl.google-analytics.com";
		
		private const string URI_ITUNES_STORE_APP_PAGE =
			"http://itunes.apple.com/app/consume-mobile-isp-packages/id000000000?mt=8";
		
		private const string URI_ITUNES_STORE_APP_RATING_PAGE =
			"https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?id=000000000";
		
		private const string URI_PLAY_STORE_APP_PAGE =
			"market://details?id=com.example.aobtactics";

		private const string URI_BUG_UPLOAD_SERVER =
            "http://bugreports.example";

		private const string URI_BUG_UPLOAD_PATH_FORMAT_STRING =
			"Hideout/{0}";
			
		private const string URI_AOB_NEWS_PAGE =
			"http://www.game.example/news/";
		
		public string m_UriAoBForum;
		
		public string m_UriCreditsPage;
		
		public string m_UriPrivacyPolicy;
		
		public string m_UriTOS;
		
		public string m_UriFacebookGraph;
		
		public string m_UriFacebookAuthenticateFormatString;

		public string m_UriFacebookDevLogonFormatString;

		public string m_UriFacebookFriendRequestFormatString;
		
		public string m_UriFacebookPicRetrievalFormatString;
		
		public string m_UriAoBFacebookPage;
		
		public string m_UriGoogleAnalyticsNoSSL;
		
		public string m_UriGoogleAnalyticsSSL;
		
		public string m_UriItunesStoreAppPage;
		
		public string m_UriItunesStoreAppRatingPage;

		public string m_UriBugUploadServer;
		
		public string m_UriBugUploadPathFormatString;			
		
		public string m_UriAoBNewsPage;
		
		public NetworkURI()
		{
			m_UriAoBForum = URI_AOB_FORM;
			m_UriCreditsPage = URI_CREDITS_PAGE;
			m_UriPrivacyPolicy = URI_PRIVACY_POLICY;
			m_UriTOS = URI_TOS;
			m_UriFacebookGraph = URI_FACEBOOK_GRAPH;
			m_UriFacebookAuthenticateFormatString = URI_FACEBOOK_AUTHENTICATE_FORMAT_STRING;
			m_UriFacebookDevLogonFormatString = URI_FACEBOOK_DEV_LOGON_FORMAT_STRING;
			m_UriFacebookFriendRequestFormatString = URI_FACEBOOK_FRIEND_REQUEST_FORMAT_STRING;
			m_UriFacebookPicRetrievalFormatString = URI_FACEBOOK_PIC_RETRIEVAL_FORMAT_STRING;
			m_UriAoBFacebookPage = URI_AOB_FACEBOOK_PAGE;
			m_UriGoogleAnalyticsNoSSL = URI_GOOGLE_ANALYTICS_NO_SSL;
			m_UriGoogleAnalyticsSSL = URI_GOOGLE_ANALYTICS_SSL;
			m_UriItunesStoreAppPage = URI_ITUNES_STORE_APP_PAGE;
			m_UriItunesStoreAppRatingPage = URI_ITUNES_STORE_APP_RATING_PAGE;
			m_UriBugUploadServer = URI_BUG_UPLOAD_SERVER;
			m_UriBugUploadPathFormatString = URI_BUG_UPLOAD_PATH_FORMAT_STRING;
			m_UriAoBNewsPage = URI_AOB_NEWS_PAGE;
		}
		
		/// <summary>
		/// Each key is optional; a missing key keeps the compiled constant for that field.
		/// </summary>
		public NetworkURI(Dictionary<string,object> json)
		{
			m_UriAoBForum = ParseJsonValue(json, "uri_aob_forum", URI_AOB_FORM);
			m_UriCreditsPage = ParseJsonValue(json, "uri_credits_page", URI_CREDITS_PAGE);
			m_UriPrivacyPolicy = ParseJsonValue(json, "uri_privacy_policy", URI_PRIVACY_POLICY);
			m_UriTOS = ParseJsonValue(json, "uri_tos", URI_TOS);
			m_UriFacebookGraph = ParseJsonValue(json, "uri_facebook_graph", URI_FACEBOOK_GRAPH);
			m_UriFacebookAuthenticateFormatString = ParseJsonValue(json, "uri_facebook_authenticate_format_string", URI_FACEBOOK_AUTHENTICATE_FORMAT_STRING);
			m_UriFacebookDevLogonFormatString = ParseJsonValue(json, "uri_facebook_dev_logon_format_string", URI_FACEBOOK_DEV_LOGON_FORMAT_STRING);
			m_UriFacebookFriendRequestFormatString = ParseJsonValue(json, "uri_facebook_friend_request_format_string", URI_FACEBOOK_FRIEND_REQUEST_FORMAT_STRING);
			m_UriFacebookPicRetrievalFormatString = ParseJsonValue(json, "uri_facebook_pic_retrieval_format_string", URI_FACEBOOK_PIC_RETRIEVAL_FORMAT_STRING);
			m_UriAoBFacebookPage = ParseJsonValue(json, "uri_aob_facebook_page", URI_AOB_FACEBOOK_PAGE);
			m_UriGoogleAnalyticsNoSSL = ParseJsonValue(json, "uri_google_analytics_no_ssl", URI_GOOGLE_ANALYTICS_NO_SSL);
			m_UriGoogleAnalyticsSSL = ParseJsonValue(json, "uri_google_analytics_ssl", URI_GOOGLE_ANALYTICS_SSL);
			m_UriItunesStoreAppPage = ParseJsonValue(json, "uri_itunes_store_app_page", URI_ITUNES_STORE_APP_PAGE);
			m_UriItunesStoreAppRatingPage = ParseJsonValue(json, "uri_itunes_store_app_rating_page", URI_ITUNES_STORE_APP_RATING_PAGE);
			m_UriBugUploadServer = ParseJsonValue(json, "uri_bug_upload_server", URI_BUG_UPLOAD_SERVER);
			m_UriBugUploadPathFormatString = ParseJsonValue(json, "uri_bug_upload_path_format_string", URI_BUG_UPLOAD_PATH_FORMAT_STRING);
			m_UriAoBNewsPage = ParseJsonValue(json, "uri_aob_news_page", URI_AOB_NEWS_PAGE);
		}
		
		/// <summary>
		/// Any present value is turned into text with ToString, with no check that it is a
		/// well-formed address.
		/// </summary>
		private string ParseJsonValue(Dictionary<string,object> json, string key, string defaultValue)
		{
			string value = defaultValue;
			if (json.ContainsKey(key))
			{
				value = json[key].ToString();
			}
			return value;
		}
	};
	
	/// <summary>
	/// Holds the compiled constants until Download replaces it; every Uri property below reads
	/// through this instance, so callers see a replacement at once.
	/// </summary>
	private static NetworkURI m_NetworkURI = new NetworkURI();
	
	public static string UriAoBForum
	{
		get {	return m_NetworkURI.m_UriAoBForum; }
	}
		
	public static string UriCreditsPage
	{
		get {	return m_NetworkURI.m_UriCreditsPage; }
	}
		
	public static string UriPrivacyPolicy
	{
		get {	return m_NetworkURI.m_UriPrivacyPolicy; }
	}
	
	public static string UriTOS
	{
		get {	return m_NetworkURI.m_UriTOS; }
	}
	
	public static string UriFacebookGraph
	{
		get {	return m_NetworkURI.m_UriFacebookGraph; }
	}
		
	public static string UriFacebookAuthenticateFormatString
	{
		get {	return m_NetworkURI.m_UriFacebookAuthenticateFormatString; }
	}

	public static string UriFacebookDevLogonFormatString
	{
		get {	return m_NetworkURI.m_UriFacebookDevLogonFormatString; }
	}

	public static string UriFacebookFriendRequestFormatString
	{
		get {	return m_NetworkURI.m_UriFacebookFriendRequestFormatString; }
	}
	
	public static string UriFacebookPicRetrievalFormatString
	{
		get {	return m_NetworkURI.m_UriFacebookPicRetrievalFormatString; }
	}
	
	public static string UriAoBFacebookPage
	{
		get {	return m_NetworkURI.m_UriAoBFacebookPage; }
	}
	
	public static string UriGoogleAnalyticsNoSSL
	{
		get {	return m_NetworkURI.m_UriGoogleAnalyticsNoSSL; }
	}
	
	public static string UriGoogleAnalyticsSSL
	{
		get {	return m_NetworkURI.m_UriGoogleAnalyticsSSL; }
	}
	
	public static string UriItunesStoreAppPage
	{
		get {	return m_NetworkURI.m_UriItunesStoreAppPage; }
	}
	
	public static string UriItunesStoreAppRatingPage
	{
		get {	return m_NetworkURI.m_UriItunesStoreAppRatingPage; }
	}
	
	public static string UriBugUploadServer
	{
		get {	return m_NetworkURI.m_UriBugUploadServer; }
	}
	
	public static string UriBugUploadPathFormatString
	{
		get {	return m_NetworkURI.m_UriBugUploadPathFormatString; }
	}
	
	public static string UriAoBNewsPage
	{
		get {	return m_NetworkURI.m_UriAoBNewsPage; }
	}
	
	/// <summary>
	/// Request timeouts in seconds, all 15 by default; server values are accepted only inside the 5
	/// to 30 second range.
	/// </summary>
	public class NetworkConnectionTimeouts
	{
		private const float NETWORK_CONNECTION_DEFAULT_TIMEOUT_SECONDS = 15f;

		private const float NETWORK_CONNECTION_MINIMUM_TIMEOUT_SECONDS = 5f;

		private const float NETWORK_CONNECTION_MAXIMUM_TIMEOUT_SECONDS = 30f;

		/// <summary>
		/// Default timeout used for default http requests.
		/// </summary>
		public float m_DefaultHTTPGetTimeoutSeconds;
		
		/// <summary>
		/// Timeout used when connecting with google analytics.
		/// </summary>
		public float m_GoogleAnalyticsConnectionTimeoutSeconds;
		
		/// <summary>
		/// Timeout used for directed friend requests.
		/// </summary>
		public float m_FriendRequestTimeoutSeconds;
		
		/// <summary>
		/// Default timeout used for all facebook requests.
		/// </summary>
		public float m_FacebookRequestDefaultTimeoutSeconds;
		
		/// <summary>
		/// Timeout used for the initial get a player's facebook friends
		/// that are also playing the game.
		/// </summary>
		public float m_FacebookFriendsListRequestTimeoutSeconds;
		
		public NetworkConnectionTimeouts()
		{
			m_DefaultHTTPGetTimeoutSeconds = NETWORK_CONNECTION_DEFAULT_TIMEOUT_SECONDS;
			m_GoogleAnalyticsConnectionTimeoutSeconds = NETWORK_CONNECTION_DEFAULT_TIMEOUT_SECONDS;
			m_FriendRequestTimeoutSeconds = NETWORK_CONNECTION_DEFAULT_TIMEOUT_SECONDS;
			m_FacebookRequestDefaultTimeoutSeconds = NETWORK_CONNECTION_DEFAULT_TIMEOUT_SECONDS;
			m_FacebookFriendsListRequestTimeoutSeconds = NETWORK_CONNECTION_DEFAULT_TIMEOUT_SECONDS;
		}
		
		/// <summary>
		/// Each timeout that is missing, unparsable or out of range falls back to the current
		/// default HTTP timeout.
		/// </summary>
		public NetworkConnectionTimeouts(Dictionary<string,object> json)
		{
			m_DefaultHTTPGetTimeoutSeconds = ParseJsonValue(json, "http_default");
			m_GoogleAnalyticsConnectionTimeoutSeconds = ParseJsonValue(json, "google_analytics");
			m_FriendRequestTimeoutSeconds = ParseJsonValue(json, "friend_request");
			m_FacebookRequestDefaultTimeoutSeconds = ParseJsonValue(json, "facebook_request_default");
			m_FacebookFriendsListRequestTimeoutSeconds = ParseJsonValue(json, "facebook_friends_list_request");
		}
		
		private float ParseJsonValue(Dictionary<string,object> json, string key)
		{
			// This reads the instance still stored in OnlineDefines, because the new one is not
			// assigned until its constructor returns. For example, if the default is 15 and the
			// server sends 40 for "google_analytics", 40 fails the range test and 15 is used. A
			// bad "http_default" likewise keeps the previous default.
			float value = OnlineDefines.HTTPGetTimeoutSeconds;
			if (json.ContainsKey(key))
			{
				float jsonValue = 0.0f;
				if (float.TryParse(json[key].ToString(), out jsonValue)) {
					// Both bounds are inclusive, so 5 and 30 are accepted and 4.9 is not.
					if ((NETWORK_CONNECTION_MINIMUM_TIMEOUT_SECONDS <= jsonValue) &&
					    (jsonValue <= NETWORK_CONNECTION_MAXIMUM_TIMEOUT_SECONDS)) {
						value = jsonValue;
					}
				}
			}
			return value;
		}
	};
	
	/// <summary>
	/// Until a "connection_timeouts" section is downloaded, all five timeouts are 15 seconds.
	/// </summary>
	private static NetworkConnectionTimeouts m_NetworkConnectionTimeouts = new NetworkConnectionTimeouts();
	
	public static float HTTPGetTimeoutSeconds
	{
		get {	return m_NetworkConnectionTimeouts.m_DefaultHTTPGetTimeoutSeconds; }
	}
	
	public static float GoogleAnalyticsConnectionTimeoutSeconds
	{
		get {	return m_NetworkConnectionTimeouts.m_GoogleAnalyticsConnectionTimeoutSeconds; }
	}
	
	public static float FriendRequestTimeoutSeconds
	{
		get {	return m_NetworkConnectionTimeouts.m_FriendRequestTimeoutSeconds; }
	}
	
	public static float FacebookRequestDefaultTimeoutSeconds
	{
		get {	return m_NetworkConnectionTimeouts.m_FacebookRequestDefaultTimeoutSeconds; }
	}

	public static float FacebookFriendsListRequestTimeoutSeconds
	{
		get {	return m_NetworkConnectionTimeouts.m_FacebookFriendsListRequestTimeoutSeconds; }
	}

	#region online defines data source
	/// <summary>
	/// Base class for the settings sections; its helpers read one typed value or one sub-dictionary
	/// and fall back to the caller's default.
	/// </summary>
	public class OnlineDefinesData
	{
		/// <summary>
		/// Any exception from the parse function, such as int.Parse on "abc", is swallowed and the
		/// default is returned, so one malformed key cannot abort a whole section.
		/// </summary>
		private T ParseJsonValue<T>(Dictionary<string,object> json, string key, T defaultValue, Func<object,T> parse)
		{
			T value = defaultValue;
			try {
				if (json.ContainsKey(key))
				{
					value = parse(json[key]);
				}
			} catch (Exception) {
				//	Leave as default
			}
			return value;
		}

		#region define setting functionality
		protected string ParseJsonString(Dictionary<string,object> json, string key, string defaultValue)
		{
			return ParseJsonValue(json, key, defaultValue, (obj) => { return obj.ToString(); });
		}
		
		protected int ParseJsonInteger(Dictionary<string,object> json, string key, int defaultValue)
		{
			return ParseJsonValue(json, key, defaultValue, (obj) => { return int.Parse(obj.ToString()); });
		}
		
		protected float ParseJsonFloat(Dictionary<string,object> json, string key, float defaultValue)
		{
			return ParseJsonValue(json, key, defaultValue, (obj) => { return float.Parse(obj.ToString()); });
		}
		
		protected bool ParseJsonBool(Dictionary<string,object> json, string key, bool defaultValue)
		{
			return ParseJsonValue(json, key, defaultValue, (obj) => { return bool.Parse(obj.ToString()); });
		}

		/// <summary>
		/// Returns a new dictionary made of the defaults overlaid with the section's non-null
		/// values. For example, defaults {link, name} and a section {name:"X", extra:"Y"} give
		/// {link, name:"X", extra:"Y"}. A missing section, or one that is not an object, yields a
		/// plain copy of the defaults.
		/// </summary>
		protected Dictionary<string,object> GetSection(Dictionary<string,object> json, string sectionName, Dictionary<string,object> defaultValues)
		{
			// Copying into a new dictionary leaves the caller's default dictionary unmodified.
			var section = new Dictionary<string, object>(defaultValues);
			object sectionValue;
			if (json.TryGetValue(sectionName, out sectionValue) && sectionValue is Dictionary<string,object>)
			{
				var jsonSection = sectionValue as Dictionary<string,object>;
				foreach (var kvp in jsonSection)
				{
					if (kvp.Value != null) //avoid nulls, in case JSON definition includes section entry with no values
					{
						section[kvp.Key] = kvp.Value;
					}
				}
			}
			return section;
		}

		#endregion
}

	/// <summary>
	/// Settings for account migration; with no JSON or no key, migration stays allowed.
	/// </summary>
	public class AccountMigrationData : OnlineDefinesData
	{
		public readonly bool AllowPreFrictionlessAccountMigration = true;

		#region constructors

		public AccountMigrationData ()
		{
		}

		/// <summary>
		/// A null section returns at once, leaving every field at its initializer value.
		/// </summary>
		public AccountMigrationData(Dictionary<string,object> json)
		{
			if (json == null)
			{
				return;
			}

			AllowPreFrictionlessAccountMigration = ParseJsonBool(json, "allow_pre_frictionless_account_migration", AllowPreFrictionlessAccountMigration);
		}

		#endregion

	}

	/// <summary>
	/// Desktop settings use only the shared fields from AppDefinesData.
	/// </summary>
	public class DesktopData : AppDefinesData
	{
		#region constructors

		public DesktopData ()
		{
		}
		
		public DesktopData(Dictionary<string,object> json) : base(json)
		{
		}

		#endregion
	}
	
	public class AndroidData : AppDefinesData
	{
		public readonly string playStoreAppID = "000000000000";

		#region constructors
		
		public AndroidData ()
		{
		}
		
		/// <summary>
		/// The base constructor parses the shared fields first; after that, a null section returns
		/// before the Play Store id is read.
		/// </summary>
		public AndroidData(Dictionary<string,object> json) : base(json)
		{
			if (json == null)
			{
				return;
			}
			
			playStoreAppID = ParseJsonString(json, "playstore_app_id", playStoreAppID);
		}
		
		#endregion
	}

	public class IOSData : AppDefinesData
	{
		public readonly string iTunesAppStoreID = "000000000";

		#region constructors
		
		public IOSData ()
		{
		}
		
		/// <summary>
		/// The base constructor parses the shared fields first; after that, a null section returns
		/// before the app store id is read.
		/// </summary>
		public IOSData(Dictionary<string,object> json) : base(json)
		{
			if (json == null)
			{
				return;
			}

			iTunesAppStoreID = ParseJsonString(json, "itunes_app_store_id", iTunesAppStoreID);
		}
		
		#endregion
	}
	
	/// <summary>
	/// Enriched online defines.
	/// </summary>
	public class AppDefinesData : OnlineDefinesData
	{
		/// <summary>
		/// Has no initializer, so without a server value it is 0.
		/// </summary>
		public readonly int LaunchesBeforeAskForReview;

		public readonly bool RequireOnlineWinBeforeAskingForReview = true;

		public readonly int HoursBetweenReviewRequests = 72;
		
		public readonly int RequiredGamesToUnlockCraftPanel = 1;
		
		public readonly float ShowCraftUnlockTextDelaySeconds = 5.0f;
		
		public readonly float FadeCraftUnlockTextDelaySeconds = 5.0f;

		public readonly float OnlineDefinesPollIntervalSeconds = 10.0f;
		
		public readonly float AssetBundleUpdateIntervalSeconds = 10f;
		
		#region constructors
		
		public AppDefinesData ()
		{
		}
		
		/// <summary>
		/// Shared platform settings; each parsed key keeps the initializer's value as its default,
		/// so a missing key leaves that value in place.
		/// </summary>
		public AppDefinesData(Dictionary<string,object> json)
		{
			if (json == null)
			{
				return;
			}
			
			RequireOnlineWinBeforeAskingForReview = ParseJsonBool(json, "require_online_win_before_asking_for_review", RequireOnlineWinBeforeAskingForReview);
			LaunchesBeforeAskForReview = ParseJsonInteger(json, "launches_before_ask_for_review", LaunchesBeforeAskForReview);
			HoursBetweenReviewRequests = ParseJsonInteger(json, "hours_between_review_requests", HoursBetweenReviewRequests);
			RequiredGamesToUnlockCraftPanel = ParseJsonInteger(json, "required_games_to_unlock_craft_panel", RequiredGamesToUnlockCraftPanel);
			ShowCraftUnlockTextDelaySeconds = ParseJsonFloat(json, "show_craft_unlock_text_delay_seconds", ShowCraftUnlockTextDelaySeconds);
			FadeCraftUnlockTextDelaySeconds = ParseJsonFloat(json, "fade_craft_unlock_text_delay_seconds", FadeCraftUnlockTextDelaySeconds);
			OnlineDefinesPollIntervalSeconds = ParseJsonFloat(json, "online_defines_poll_interval_seconds", OnlineDefinesPollIntervalSeconds);
			AssetBundleUpdateIntervalSeconds = ParseJsonFloat(json, "asset_bundle_update_interval_seconds", AssetBundleUpdateIntervalSeconds);
		}
		
		#endregion
	}

	private static AccountMigrationData m_accountMigrationData = new AccountMigrationData();

	private static AndroidData m_AndroidData = new AndroidData();

	private static IOSData m_IOSData = new IOSData();

	private static DesktopData m_DesktopData = new DesktopData();

	/// <summary>
	/// Social-sharing settings; string fields fall back to their initializers, and the parameter
	/// dictionaries are merged key by key with their defaults through GetSection.
	/// </summary>
	public class FacebookAPI : OnlineDefinesData
	{
		public readonly bool ShowLikeButtonOnHomeScreen;
		
		public readonly string FacebookGraphURL = "https://graph.facebook.com/";
		public readonly string StartScreenLikeObject = "000000000000000";
		public readonly string Like_GraphRequestString = "me/og.likes?fb:explicitly_shared=true&object={0}";
		public readonly string DidLike_GraphRequestString = "me/og.likes?fields=id&object={0}";
		public readonly string DidLike_JsonResponseSearchString = "data[0].id";
		/// <summary>
		/// The {0}, {1} and {2} placeholders in these text values are filled in by callers, so a
		/// server override should keep the same placeholders.
		/// </summary>
		public readonly Dictionary<string,object> ShareGame_Parameters = new Dictionary<string, object> {
			{ "link", "http://game.example/redirect" },
			{ "picture", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "name", "{0} sent {1} to Davy Jones Locker" },
			{ "caption", "Fight friends, foes, or random fools" },
			{ "description", "Avast, ye Pirates! Take the wheel, choose your Cap'n, assemble your fleet, plunder the seas, and COLLECT THAT BOOTY." }};
		public readonly Dictionary<string,object> ChallengeFriends_Parameters = new Dictionary<string, object> {
			{ "link", "http://game.example/redirect" },
			{ "picture", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "name", "Get Age of Booty: Tactics for Free" },
			{ "caption", "Fight friends, foes, or random fools" },
			{ "description", "Avast, ye Pirates! Take the wheel, choose your Cap'n, assemble your fleet, plunder the seas, and COLLECT THAT BOOTY." }};
		public readonly Dictionary<string,object> LevelUp_Parameters = new Dictionary<string, object> {
			{ "link", "http://game.example/redirect" },
			{ "picture", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "name", "{0} ({1}) has climbed the ranks to Level {2}" },
			{ "caption", "Fight friends, foes, or random fools" },
			{ "description", "Avast, ye Pirates! Take the wheel, choose your Cap'n, assemble your fleet, plunder the seas, and COLLECT THAT BOOTY." }};
		public readonly Dictionary<string,object> AvatarImageURLS = new Dictionary<string, object> {
			{ "avatar.captain_biggs", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "avatar.bloody_mary", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "avatar.admiral_enis", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "avatar.black_jack", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "avatar.bonnie_big_wig", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "avatar.dread_pirate_spork", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "avatar.filthy_mcscuppers", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "avatar.trained_monkey", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" }};
		public readonly Dictionary<string,object> LeagueUp_Parameters = new Dictionary<string, object> {
			{ "link", "http://game.example/redirect" },
			{ "picture", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "name", "{0} has risen to the scurrilous {1}" },
			{ "caption", "Fight friends, foes, or random fools" },
			{ "description", "Avast, ye Pirates! Take the wheel, choose your Cap'n, assemble your fleet, plunder the seas, and COLLECT THAT BOOTY." }};
		public readonly Dictionary<string,object> LeagueImageURLs = new Dictionary<string, object> {
			{ "league.copper", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "league.iron", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "league.gold", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" },
			{ "league.diamond", "http://marketing.example/Hideout/Facebook/AOBT_IconFB.png" }};
		
		#region constructors
		public FacebookAPI()
		{
		}
		
		/// <summary>
		/// A null section, for example when "facebook_api_definitions" is not an object, returns
		/// with every default kept.
		/// </summary>
		public FacebookAPI(Dictionary<string,object> json)
		{
			if (json == null)
			{
				return;
			}
			
			FacebookGraphURL = ParseJsonString(json, "facebook_graph_url", FacebookGraphURL);
			StartScreenLikeObject = ParseJsonString(json, "start_screen_like_object", StartScreenLikeObject);
			Like_GraphRequestString = ParseJsonString(json, "like_graph_request_string", Like_GraphRequestString);
			DidLike_GraphRequestString = ParseJsonString(json, "didLike_graph_request_string", DidLike_GraphRequestString);
			DidLike_JsonResponseSearchString = ParseJsonString(json, "didLike_json_response_search_string", DidLike_JsonResponseSearchString);
			ShowLikeButtonOnHomeScreen = ParseJsonBool(json, "show_like_button_on_home_screen", ShowLikeButtonOnHomeScreen);
			// Each section replaces the field with a merged copy, so keys the server omits keep
			// their built-in text or image address.
			ShareGame_Parameters = GetSection(json, "shareGame_parameters", ShareGame_Parameters);
			ChallengeFriends_Parameters = GetSection(json, "challengeFriends_parameters", ChallengeFriends_Parameters);
			LevelUp_Parameters = GetSection(json, "levelUp_parameters", LevelUp_Parameters);
			AvatarImageURLS = GetSection(json, "avatar_image_urls", AvatarImageURLS);
			LeagueUp_Parameters = GetSection(json, "leagueUp_parameters", LeagueUp_Parameters);
			LeagueImageURLs = GetSection(json, "league_image_urls", LeagueImageURLs);
		}
		#endregion
	}

	private static FacebookAPI m_facebookAPI = new FacebookAPI();
	
	public static AccountMigrationData AccountMigrationDataDefinitions {
		get { return m_accountMigrationData; }
	}

	/// <summary>
	/// Returns the same instance as AndroidDefinitions.
	/// </summary>
	public static AppDefinesData AppDataDefinitions {
		get { return m_AndroidData; }
	}

	public static AndroidData AndroidDefinitions
	{
		get { return m_AndroidData; }
	}
	
	public static IOSData IOSDefinitions
	{
		get { return m_IOSData; }
	}

	public static DesktopData DesktopDefinitions
	{
		get { return m_DesktopData; }
	}

	public static FacebookAPI FacebookAPIDefinitions
	{
		get { return m_facebookAPI; }
	}
#endregion online defines data source

	/// <summary>
	/// Set only after a successful parse in Download; it decides whether Download must fetch, and
	/// ApplicationVersion.IsCurrent also reads it.
	/// </summary>
	private static bool m_Initialized = false;
	
	public static bool Initialized
	{
		get { return m_Initialized; }
	}

	/// <summary>
	/// Busy flag: it makes concurrent Download calls wait their turn, and it tells the issuing
	/// Download when its request callback has finished.
	/// </summary>
	private static bool m_downloadActive = false;

	public static bool DownloadActive
	{
		get { return m_downloadActive; }
	}

	/// <summary>
	/// ETag recorded after the last successful parse; a HEAD check is made only while this is
	/// non-empty.
	/// </summary>
	private static string s_lastETag = string.Empty;

	public static string GetUri()
	{
		string uri = s_definitionHost + s_definitionDirectory;
		return uri;
	}
	
	/// <summary>
	/// Gets the last e tag.
	/// </summary>
	/// <returns>The e tag.</returns>
	/// <param name="callback">Callback.</param>
	static IEnumerator GetETag(Action<string> callback)
	{
		// Polls with a HEAD request so only headers come back, letting Download compare tags
		// without fetching the file body.
		string query = GetUri() + "hideout.json";
		Request request = new Request ("HEAD", query);
		bool valueReceived = false;
		Response response = null;
		// The response arrives through a callback, so the coroutine polls the flag once per frame
		// until it has arrived.
		UniWeb.Instance.Send (request, r => {
			valueReceived = true;
			response = r;
				});
		while (!valueReceived)
		{
			yield return new WaitForEndOfFrame ();
		}
		string eTag = string.Empty;
		// Any failure or non-200 status yields an empty tag, which never matches a stored
		// non-empty tag, so Download then does a full fetch.
		if (response != null && response.status == 200) {
			eTag = response.headers.Get("ETag");
		}
		callback (eTag);
	}

	/// <summary>
	/// Load online defines. Downloads the JSON file from a server and populate the dictionary.
	/// </summary>
	public static IEnumerator Download(Action<bool> didDownloadNewOnlineDefines)
	{
		// Reported to the caller at the end; it is true only when a response parsed through to the
		// end of the success branch.
		bool newOnlineDefinesDownloaded = false;		

		// A no-op callback here lets the final call run without a null check.
		if (didDownloadNewOnlineDefines == null)
		{
			didDownloadNewOnlineDefines = result => {};
		}
		
		string query = GetUri() + "hideout.json";

		// Waits for any other Download to clear the flag before claiming it, so only one fetch and
		// parse runs at a time.
		while (m_downloadActive)
		{
			yield return new WaitForEndOfFrame();
		}
		m_downloadActive = true;
		string newETag = string.Empty;
		// The HEAD check runs only when a tag is stored; otherwise newETag stays empty.
		if (!string.IsNullOrEmpty(s_lastETag))
		{
			yield return CoroutineKeeper.Instance().StartCoroutine(GetETag((s) => {
				newETag = s;
			}));
		}
		// A full GET runs when nothing has loaded yet, when the server's tag differs from the
		// stored one, or when no tag is stored; otherwise the stored values are kept and the
		// callback reports false.
		if (!Initialized || newETag != s_lastETag || string.IsNullOrEmpty(s_lastETag))
		{
			// The delegate runs when the request finishes; its finally clears m_downloadActive,
			// which releases the wait loop below.
			m_WebRequest.Start<JsonResponse> ("GET", query, null, null, HTTPGetTimeoutSeconds, delegate(string responseText, BackendError error) {
				JsonResponse response = new JsonResponse (responseText, error);
				try {
				if (response.Success)
				{
					JsonReader reader = new JsonReader (response.Content);
					var json = reader.Deserialize<Dictionary<string, object>> ();
					if (json.ContainsKey ("live_server_type"))
					{
						// The value must name a member of Backend.LiveServerType, or Enum.Parse
						// throws and the rest of the parse is abandoned.
						s_liveServerType = (Backend.LiveServerType)Enum.Parse (typeof(Backend.LiveServerType), json ["live_server_type"].ToString ());
					}
					else
					{
						Debug.LogError ("OnlineDefines lacks a \"live_server_type\" definition!");
					}
					
					if (json.ContainsKey ("live_server_address"))
					{
						s_liveServerAddress = json ["live_server_address"].ToString ();
					}
					else
					{
						// With no key, a local loopback address is used so the value is never null
						// after a successful parse; the same applies to the sync and asset bundle
						// addresses below.
						s_liveServerAddress = "127.0.0.1:8080";
						Debug.LogError ("OnlineDefines lacks a \"live_server_address\" definition!");
					}
					
					if (json.ContainsKey ("live_sync_server_address"))
					{
						s_liveSyncServerAddress = json ["live_sync_server_address"].ToString ();
					}
					else
					{
						s_liveSyncServerAddress = "127.0.0.1:7000";
						Debug.LogError ("OnlineDefines lacks a \"live_sync_server_address\" definition!");
					}
					
					if (json.ContainsKey ("asset_bundle_root"))
					{
						m_AssetBundleUriRoot = json ["asset_bundle_root"].ToString ();
					}
					else
					{
						m_AssetBundleUriRoot = "127.0.0.1:80/AssetBundles/";
						Debug.LogError ("OnlineDefines lacks an \"asset_bundle_root\" definition!");
					}
					
					// Each remaining section is optional; when it is absent, the instance from the
					// defaults or from an earlier download stays in place.
					if (json.ContainsKey (ApplicationVersion.kApplicationVersionKey))
					{
						var applicationVersionJson = json [ApplicationVersion.kApplicationVersionKey] as Dictionary<string,object>;
						m_ApplicationVersion = new ApplicationVersion (applicationVersionJson);
					}
					else
					{
					}
					
					// The section is cast with "as", so a value that is not an object reaches the
					// NetworkURI constructor as null.
					if (json.ContainsKey ("network_uris"))
					{
						Dictionary<string,object> uris = json ["network_uris"] as Dictionary<string,object>;
						m_NetworkURI = new NetworkURI (uris);
					}
					else
					{
					}
					
					if (json.ContainsKey ("connection_timeouts"))
					{
						Dictionary<string,object> timeouts = json ["connection_timeouts"] as Dictionary<string,object>;
						m_NetworkConnectionTimeouts = new NetworkConnectionTimeouts (timeouts);
					}
					else
					{
					}

					// Only the Android section is replaced here; the iOS and desktop instances
					// keep their constructed defaults.
					if (json.ContainsKey ("android_data"))
					{
						m_AndroidData = new AndroidData (json ["android_data"] as Dictionary<string,object>);
					}
					else
					{
					}

					if (json.ContainsKey ("facebook_api_definitions"))
					{
						m_facebookAPI = new FacebookAPI (json ["facebook_api_definitions"] as Dictionary<string,object>);
					}
					else
					{
					}
					
					// The ad dictionary is cleared before rebuilding, so placements missing from
					// the new file disappear.
					if (json.ContainsKey ("ads"))
					{
						m_Ads.Clear ();
						object[] adsObj = json ["ads"] as object[];
						foreach (var o in adsObj)
						{
							Dictionary<string, object> adEntries = o as Dictionary<string, object>;
							// An entry without both "placement" and "adlist" is ignored.
							if (adEntries.ContainsKey ("placement") && adEntries.ContainsKey ("adlist"))
							{
								string placement = adEntries ["placement"].ToString ();
								object[] adlist = adEntries ["adlist"] as object[];
								List<BannerAdDesc> ads = new List<BannerAdDesc>();
								foreach (var i in adlist)
								{
									// An ad that fails to construct is dropped, and its siblings
									// are still added.
									try {
										Dictionary<string, object> adEntry = i as Dictionary<string, object>;
										BannerAdDesc ad = new BannerAdDesc (adEntry);
										ads.Add (ad);
									} catch (System.Exception) {
										//	Skip it.
									}
								}
								// Dictionary.Add throws if the same placement appears twice in the
								// file; the finally still clears the busy flag, but Initialized is
								// not set.
								m_Ads.Add (placement, ads);
							}
							else
							{
							}
						}
					}
					
					// Tips are replaced wholesale, and the textures they name are queued for
					// caching straight after parsing.
					if (json.ContainsKey ("tips"))
					{
						m_Interstitials.Clear ();
						parseTipsJSON (json);
						// Each non-empty "s3_texture" name is prefixed with the definitions URI,
						// so the images sit beside the JSON file.
						List<string> allCachedTextures = new List<string>();
						var s3Path = OnlineDefines.GetUri();
						foreach (var tipList in m_Interstitials.Values)
						{
							foreach (var desc in tipList) {
								if (!string.IsNullOrEmpty(desc.m_S3TextureName)) {
									allCachedTextures.Add (s3Path + desc.m_S3TextureName);
								}
							}
						}
						ImageCache.Instance.PrecacheImages("tips", allCachedTextures, ImageCache.LoadType.FileThenOnline, null);
					}

					if (json.ContainsKey ("rate_me_address"))
					{
						s_rateTheGameAddress = json ["rate_me_address"].ToString();
					}

					// These three assignments happen only if every earlier step in the success
					// branch ran without throwing.
					newOnlineDefinesDownloaded = true;
					m_Initialized = true;
					// Records the tag from the HEAD check, which is empty when that check was
					// skipped or did not return 200.
					s_lastETag = newETag;
				}
				else
				{
				}
				} finally {
					// The flag is cleared on success, on failure and on an exception, so waiting
					// coroutines cannot stall on a failed parse.
					m_downloadActive = false;
				}
				return response;
			});
			// Keeps this coroutine alive until the callback above has finished, so the result
			// reported below is final.
			while (m_downloadActive)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		// Called exactly once per Download, including when no fetch was needed.
		didDownloadNewOnlineDefines(newOnlineDefinesDownloaded);
	}

	/// <summary>
	/// Adds one list per valid category to m_Interstitials; the caller clears the dictionary first,
	/// because Add throws on a category that already exists.
	/// </summary>
	static void parseTipsJSON(Dictionary<string,object> json)
	{
		var tipObj = json["tips"] as object[];
		foreach (var o in tipObj)
		{
			var tipEntries = o as Dictionary<string,object>;
			// Entries missing "category" or "tiplist" are ignored.
			if (tipEntries.ContainsKey("category") && tipEntries.ContainsKey("tiplist"))
			{
				string category = tipEntries["category"].ToString();
				var tiplist = tipEntries["tiplist"] as object[];
				List<InterstitialDesc> tips = new List<InterstitialDesc>();
				foreach (var i in tiplist)
				{
					// A tip that fails to construct, for example one with no "priority", is
					// skipped.
					try {
						var tipEntry = i as Dictionary<string,object>;
						InterstitialDesc tip = new InterstitialDesc(tipEntry);
						tips.Add(tip);
					} catch (System.Exception) {
						//	Skip it.
					}
				}
				m_Interstitials.Add(category, tips);
			}
			else
			{
			}
		}
	}
	
	/// <summary>
	/// Returns the tip list for a category, loading the bundled default tips the first time if
	/// nothing has been downloaded yet.
	/// </summary>
	public static List<InterstitialDesc> GetTips(string category)
	{
		// When the dictionary is empty, the bundled resource fills it once; later downloads clear
		// and refill it with server tips.
		if (m_Interstitials.Count == 0)
		{
			TextAsset tipData  = Resources.Load("Tips/default_tips_json") as TextAsset;
			JsonReader reader = new JsonReader(tipData.text);
			var json = reader.Deserialize<Dictionary<string, object>>();
			parseTipsJSON(json);
		}
		List<InterstitialDesc> tips;
		// An empty category returns the first list in the dictionary.
		if (category.Length == 0)
		{
			return m_Interstitials.Values.First ();
		}
		else if (m_Interstitials.TryGetValue(category, out tips))
		{
			return tips;
		}
		else if (m_Interstitials.TryGetValue("default", out tips))
		{
			// An unknown category falls back to the "default" list, and null is returned only when
			// that is missing too.
			return tips;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Returns null for a placement with no downloaded ads, so callers must check before using the
	/// list.
	/// </summary>
	public static List<BannerAdDesc> GetAds(string placement)
	{
		List<BannerAdDesc> ads;
		if (m_Ads.TryGetValue(placement, out ads))
		{
			return ads;
		}
		else
		{
			return null;
		}
	}
}
