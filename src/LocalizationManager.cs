using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// In-game loc system
///		alternative to nGUI's plugin.
///		
///		Usage : call LocalizationManager.GetString(an unique key (stored in a string));
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	#region GlobalConstants
	public const string kDefaultLanguage = "eng";
	public const string kDefaultLocale = "usa";
	public const char kParseTokenDelimiter = '#';
	public const char kIgnoreParseTokenDelimiter = '\\';
	// [a-z _ 0-9]
	public const string kParseTokenLegalCharacters = "abcdefghijklmnopqrstuvwxyz0123456789_";
	#endregion

	#region Singleton Instance
	private static LocalizationManager mInstance = null;

	public static bool isActive
	{
		get { return null != mInstance; }
	}

	public static LocalizationManager Instance
	{
		get
		{
			if (null == mInstance)
			{
				GameObject obj = new GameObject();
				obj.name = typeof(LocalizationManager).Name;
				GameObject.DontDestroyOnLoad(obj);

				mInstance = obj.AddComponent<LocalizationManager>();
				mInstance.Initialize();

				// Auto merge (default) strings, located in root "Resources" folder
				UnityEngine.GameObject manifest = Resources.Load("Manifest") as UnityEngine.GameObject;
				if (manifest != null)
				{
					AssetBundleManifest manifestComponent = manifest.GetComponent<AssetBundleManifest>();
					if (manifestComponent != null)
					{						
						mInstance.Merge(manifestComponent.LocalizedText);
					}
				}
			}

			return mInstance;
		}
	}	
	#endregion	

	#region InternalVariables
	internal List<LocalizedTextSourceGroup> mAssetGroups;

	internal string mCurrentLanguage;
	internal string mCurrentLocale;
	
	private bool mStringTableReady = false;

	// Loc string table
	//
	//		Full string table contains all non-parametised strings
	//		for the given language / locale.
	//
	//		String parameters are handled via code-tokens which are
	//		stored separately as the strings are loaded. When any 
	//		string LOOKUP occurs, only return the non-parameterised 
	//		version from the string table, and then perform any desired
	//		replacements / parsing instead
	internal Dictionary<string, string> mStringTable;	
	internal Dictionary<string, List<string>> mStringsToParse;
	internal Dictionary<string, Func<string>> mTokenParsers;
		
	#endregion

	#region Unity Methods
	internal void Initialize()
	{
		mCurrentLanguage = string.Empty;
		mCurrentLocale = string.Empty;		
		mAssetGroups = new List<LocalizedTextSourceGroup>();

		mStringTableReady = false;
		mStringTable = new Dictionary<string,string>();
		
		mStringsToParse = new Dictionary<string, List<string>>();
		mTokenParsers = new Dictionary<string, Func<string>>();

		// Initially, Load current language in case any strings are looked up before an update loop has occurred.
		OnLanguageChangeCheck();
	}
	#endregion

	#region PublicMethods

	private static SystemLanguage TestLanguage = SystemLanguage.Unknown;

#if UNITY_EDITOR
	public static void EditorSetLanguage(SystemLanguage language)
	{
		TestLanguage = language;
	}
#endif // UNITY_EDITOR
		
	public void OnLanguageChangeCheck()
	{
		string newLanguage = GetSystemLanguage();
		string newLocale = GetSystemLocale();
		newLanguage = string.IsNullOrEmpty(newLanguage) ? kDefaultLanguage : newLanguage;

		if (!GetCurrentLanguage().Equals(newLanguage) || !GetCurrentLocale().Equals(newLocale))
		{
			mCurrentLanguage = newLanguage.ToLower();
			mCurrentLocale = newLocale.ToLower();
			LoadStringTables();
			mStringTableReady = true;
		}
	}
	
	public void Merge(LocalizedTextSourceGroup[] list)
	{
		if (list != null)
		{
			for (int i = 0; i < list.Length; ++i)
			{
				LocalizedTextSourceGroup item = list[i];
				if (item != null)
				{
					mAssetGroups.Add(item);

					// At least ONE string table has been loaded at this point, which means merging additional assets should result in an
					// immediate loading
					if (mStringTableReady)
					{
						LoadGroupStrings( item );
					}
				}
			}
		}
	}

	#region ParseTokenSystem
	public void AddTokenParser(string token, Func<string> parser)
	{
		Func<string> test;
		string tok = string.Format("{0}{1}{0}", kParseTokenDelimiter, token);

		if (!mTokenParsers.TryGetValue(tok, out test))
		{
			mTokenParsers.Add(tok, parser);
		}
	}

	public void RemoveTokenParser(string token)
	{
		string tok = string.Format("{0}{1}{0}", kParseTokenDelimiter, token);		

		mTokenParsers.Remove(tok);
	}

	internal string ScanStringForParseTokens(string locKey, string locString)
	{
		string boundString = locString;

		// Parse up the string for #__#

		char[] delims = new char[] { kParseTokenDelimiter };
		int iBegin = 0;
		iBegin = boundString.IndexOfAny(delims, iBegin);
		while (0 <= iBegin)
		{
			bool ignoreDelimiter = (iBegin > 0) ? kIgnoreParseTokenDelimiter == boundString.ToCharArray()[iBegin - 1] : false;

			if (ignoreDelimiter)
			{
				// Remove the ignore-character, and skip past the delimiter

				boundString = boundString.Remove(iBegin - 1, 1);
				iBegin += 1;
			}
			else
			{
				string drill = boundString.Substring(iBegin + 1);
				string[] search = drill.Split(delims, 2);
				iBegin += 1;

				if ((1 <= search.Length) && (false == string.IsNullOrEmpty(search[0])))
				{
					bool isValid = true;

					// This is a TOKEN - verify it fits the correct legal format as per kParseTokenLegalCharacters

					char[] chars = search[0].ToCharArray();
					iBegin += (chars.Length + 1);
					foreach (char c in chars)
					{
						if (!kParseTokenLegalCharacters.Contains(c.ToString().ToLower()))
						{
							isValid = false;
							break;
						}
					}

					if (isValid)
					{
						// Add this to our list of Parse-able strings
						List<string> parents;
						if (!mStringsToParse.TryGetValue(locKey, out parents))
						{
							// Need table entry for this key, so create it

							parents = new List<string>();
							mStringsToParse.Add(locKey, parents);
						}

						// Load Token
						string tok = string.Format("{0}{1}{0}", kParseTokenDelimiter, search[0]);
						mStringsToParse[locKey].Add(tok);
					}
				}			
			}

			iBegin = boundString.IndexOfAny(delims, iBegin);
		}

		return boundString;
	}

	internal string ParseLocString(string locKey, string locString, Dictionary<string, Func<string>> tokenOverrides)
	{
		string workString = locString;
	
		List<string> parents;
		if (mStringsToParse.TryGetValue(locKey, out parents))
		{			
			foreach (string token in parents)
			{
				Func<string> parser;
				if (((null != tokenOverrides) && tokenOverrides.TryGetValue(token, out parser))
					|| mTokenParsers.TryGetValue(token, out parser))
				{
					string result = parser();
					workString = workString.Replace(token, result);
				}
			}
		}
	
		return workString;
	}
	#endregion
	
	#region InternalMethods
	private void LoadGroupStrings(LocalizedTextSourceGroup strings)
	{
		if (strings != null)
		{
			// Default to first language
			// Then, fall back to English
			// Finally, look for english wildcard fallback
			// At the end, none of these options have been found - bail out.
			TextAsset file = strings.FindLanguageLocale(mCurrentLanguage, mCurrentLocale);
			if (file == null)
			{
				file = strings.FindLanguage(mCurrentLanguage);
				if (file == null)
				{
					file = strings.FindLanguageLocale(kDefaultLanguage, kDefaultLocale);
					if (file == null)
					{
						file = strings.FindLanguage(kDefaultLanguage);
					}
				}
			}

			if (file != null)
			{
				ByteReader reader = new ByteReader(file);
				Dictionary<string, string> loadDict = reader.ReadDictionary();
				foreach (KeyValuePair<string, string> pair in loadDict)
				{
					string locKey = pair.Key.ToLower();
					mStringTable[locKey] = pair.Value;
					
					mStringTable[locKey] = ScanStringForParseTokens(locKey, pair.Value);
				}
			}
			else
			{
				Debug.LogError("No strings loaded from object = " + strings.name);
			}
		}
	}
	
	/// <summary>
	/// Loads the strings of every merged asset group for the current language.
	/// </summary>
	internal void LoadStringTables()
	{
		if(mAssetGroups != null)
		{
			foreach(var assetGroup in mAssetGroups)
			{
				LoadGroupStrings( assetGroup );
			}
			
			UIRoot.Broadcast("OnLocalizeEx", this);
		}
	}	
	
	private string GetFailedLookupResult( string key )
	{
		return key;
	}
	#endregion
	#endregion
	#region PublicAccess
	public string GetString(string rawKey)
	{
		return GetString(rawKey, null);
	}

	/// <param name="rawKey">
	/// The case-insensitive loc key to lookup <c>System.String</c>
	/// </param>
	/// <param name="tokenOverrides">
	/// Any public access code token overrides, which do NOT have a globally-accessible method
	/// </param>
	/// <returns>
	/// The localized string associated with this case-insensitive key <c>System.String</c>
	/// </returns>
	public string GetString(string rawKey, Dictionary<string, Func<string>> tokenOverrides)
	{
		if (string.IsNullOrEmpty(rawKey))
		{
			return string.Empty;
		}

		string rValue = null;
		string key = rawKey.ToLower(); // GrandCentral.DeckManager strips to lowercase.  keep this as well.

		if (!mStringTable.TryGetValue(key, out rValue))
		{
			rValue = GetFailedLookupResult(rawKey);
		}
		else
		{
			// Parse string for any code parameters that need immediate replacement or value parsing
			tokenOverrides = (null == tokenOverrides) ? null :
				tokenOverrides.ToDictionary(
					kvp =>
					{
						return string.Format("{0}{1}{0}", kParseTokenDelimiter, kvp.Key);
					},
					kvp =>
					{
						return kvp.Value;
					});

			rValue = ParseLocString(key, rValue, tokenOverrides);
		}

		return rValue;
	}
	
	public string GetRandomString( string keyFormat, int numEntries )
	{
		int randomValue = UnityEngine.Random.Range( 0, numEntries );
		string finalKey = string.Format( keyFormat, randomValue );
		
		return GetString( finalKey );
	}
	
	public string GetRandomString( string[] keyFormats, int[] numEntries )
	{
		int sum = 0;
		for( int i=0; i<numEntries.Length; i++ )
		{
			sum += numEntries[i];	
		}
		
		int randomValue = UnityEngine.Random.Range( 0, sum );
		int group=0;
		for( group=0; group<numEntries.Length; group++ )
		{
			if( randomValue-numEntries[group] < 0 )
				break;
			
			randomValue -= numEntries[group];
		}
		
		return GetString( string.Format( keyFormats[group], randomValue ) );
	}

	/// <summary>
	/// Attempts to map the current system language onto the closest supported language,
	/// or returns a string.empty for NO SUCH LANGUAGE
	/// 
	/// Unity language support list : http://docs.unity3d.com/ScriptReference/SystemLanguage.html
	/// </summary>
	/// <returns>
	/// The system language ISO-639 code <c>System.String</c>
	/// </returns>
	public string GetSystemLanguage()
	{
		SystemLanguage lang = Application.systemLanguage;
		
		if (SystemLanguage.Unknown != TestLanguage)
		{
			lang = TestLanguage;
		}
		
		switch (lang)
		{
			case SystemLanguage.Afrikaans : return "afr";
			case SystemLanguage.Arabic : return "ara";
			case SystemLanguage.Basque : return "baq";
			case SystemLanguage.Belarusian : return "bel";
			case SystemLanguage.Bulgarian : return "bul";
			case SystemLanguage.Catalan : return "cat";
			case SystemLanguage.Chinese : return "chi";
			case SystemLanguage.Czech: return "cze";
			case SystemLanguage.Danish : return "dan";
			case SystemLanguage.Dutch : return "dut";
			case SystemLanguage.English : return kDefaultLanguage;
			case SystemLanguage.Estonian : return "est";
			case SystemLanguage.Faroese : return "fao";
			case SystemLanguage.Finnish : return "fin";
			case SystemLanguage.French : return "fre";
			case SystemLanguage.German : return "ger";
			case SystemLanguage.Greek : return "gre";
			case SystemLanguage.Hebrew : return "heb";
			case SystemLanguage.Icelandic : return "ice";
			case SystemLanguage.Indonesian : return "ind";
			case SystemLanguage.Italian : return "ita";
			case SystemLanguage.Japanese : return "jpn";
			case SystemLanguage.Korean : return "kor";
			case SystemLanguage.Latvian : return "lav";
			case SystemLanguage.Lithuanian : return "lit";
			case SystemLanguage.Norwegian : return "nor";
			case SystemLanguage.Polish : return "pol";
			case SystemLanguage.Portuguese : return "por";
			case SystemLanguage.Romanian : return "rum";
			case SystemLanguage.Russian : return "rus";
			case SystemLanguage.SerboCroatian : return "srp";
			case SystemLanguage.Slovak : return "slo";
			case SystemLanguage.Slovenian : return "slv";
			case SystemLanguage.Spanish : return "spa";
			case SystemLanguage.Swedish : return "swe";
			case SystemLanguage.Thai : return "tha";
			case SystemLanguage.Turkish : return "tur";
			case SystemLanguage.Ukrainian : return "ukr";
			case SystemLanguage.Vietnamese : return "vie";
			
			default:
				return string.Empty;
		}
	}
	
	public string GetSystemLocale()
	{
		return LocalizationManager.kDefaultLocale;
	}
	
	/// <summary>
	/// Returns the most-recently updated system language
	/// </summary>
	/// <returns>
	/// TAA language code <c>System.String</c>
	/// </returns>
	public string GetCurrentLanguage()
	{
		return mCurrentLanguage;
	}
	
	/// <summary>
	/// Returns the most-recently updated system locale
	/// </summary>
	/// <returns>
	/// ISO-3166 Locale code <c>System.String</c>
	/// </returns>
	public string GetCurrentLocale()
	{
		return mCurrentLocale;
	}
	#endregion
}
