// Stand-in for the Unity engine: Application, Debug, PlayerPrefs, SystemInfo, Screen and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// These are fixed or settable values standing in for the device. Loading a level or quitting
	/// only hands the request to Engine, and logs go to the console and to the registered callback.
	/// </summary>
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish,
		Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
		Unknown = 42
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_LogCallback;
		/// <summary>The URLs the game asked to open, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		public static string dataPath => Engine.s_Data;
		public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Engine.s_Data, "Persistent")).FullName;
		public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(Engine.s_Data, "Cache")).FullName;
		public static string streamingAssetsPath => Path.Combine(Engine.s_Data, "StreamingAssets");
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor => false;
		/// <summary>
		/// Unlike Unity, where genuine is true unless the build was altered, this stub reports
		/// false and says no check is available.
		/// </summary>
		public static bool genuine => false;
		public static bool genuineCheckAvailable => false;
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static int loadedLevel => Engine.s_Level;
		public static string loadedLevelName => Engine.s_LevelName;

		public static void LoadLevel(string name) => Engine.RequestLevel(name, 0, false);
		public static void LoadLevel(int index) => Engine.RequestLevel(null, index, false);
		public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Engine.RequestLevel(name, 0, false, op); return op; }
		public static AsyncOperation LoadLevelAsync(int index) { AsyncOperation op = new AsyncOperation(); Engine.RequestLevel(null, index, false, op); return op; }
		public static void Quit() => Engine.s_Quit = true;
		/// <summary>
		/// Unlike Unity, no page opens; the URL is recorded in OpenedURLs and printed.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("[page opened] " + url); }
		public static void RegisterLogCallback(LogCallback handler) => s_LogCallback = handler;

		internal static void Reset()
		{
			OpenedURLs.Clear();
			s_LogCallback = null;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild => true;
		static void Write(LogType type, object message, string trace = "")
		{
			string s = message?.ToString() ?? "Null";
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? s : type + ": " + s + (trace.Length > 0 ? "\n" + trace : ""));
			Application.s_LogCallback?.Invoke(s, trace, type);
		}
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		/// <summary>
		/// Empty here, unlike Unity, where Break pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	/// <summary>Preferences kept in PlayerPrefs.json in the data folder.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_Prefs;
		static string File => Path.Combine(Engine.s_Data, "PlayerPrefs.json");
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_Prefs == null)
					s_Prefs = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, object>();
				return s_Prefs;
			}
		}
		/// <summary>
		/// Unlike Unity, which writes prefs to disk on Save or on quit, every set rewrites the
		/// whole JSON file at once.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		public static void SetString(string key, string value) => Set(key, value);
		public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void Save()
		{
			Directory.CreateDirectory(Engine.s_Data);
			System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Prefs));
		}
	}

	public static class SystemInfo
	{
		public static int maxTextureSize => 4096;
		public static int systemMemorySize => 2048;
		public static string graphicsDeviceVersion => "OpenGL ES 2.0";
		public static int graphicsShaderLevel => 30;
		public static string deviceModel => "Headless";
		public static string deviceName => Environment.MachineName;
		/// <summary>A device is its data folder: two data folders are two devices.</summary>
		public static string deviceUniqueIdentifier => "headless-" + Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Engine.s_Data))).Substring(0, 16);
	}

	public static class Profiler
	{
		public static uint GetMonoHeapSize() => (uint)Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false));
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 800;
		public static float dpi { get; set; } = 160;
		public static bool fullScreen { get; set; } = true;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static void SetResolution(int w, int h, bool f) { width = w; height = h; fullScreen = f; }
	}

	public static class QualitySettings
	{
		static int s_Level;
		/// <summary>
		/// Only the index is stored, and no settings change, unlike in Unity.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
	}
}
