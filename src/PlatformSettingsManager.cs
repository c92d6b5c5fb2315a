/*
 * Picks a device profile when the class is first used and hands its settings to the rest of the
 * game. The static constructor runs hardware detection, which sorts the device into phone or
 * tablet by screen height in inches. It then rates the device low or high from texture size,
 * memory, resolution, shader level and OpenGL ES version, stores the chosen key in
 * m_currentRuntimePlatform and pushes that row's GraphicsQuality to Unity's QualitySettings.
 * Callers read the profile through GetCurrentPlatformSettings, which looks the key up in
 * m_settings and falls back to the _Unrecognized row. Profiles are shared, writable instances, so
 * a change made through one caller is seen by all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class PlatformSettingsManager
{
	public enum PlatformType
	{
		Phone,
		Pad,
		Pod,
	}
	
	/// <summary>
	/// Keys of the m_settings table. Members without an explicit value count up from 0, so
	/// inserting one shifts every later numeric value. The aliases at the end reuse existing
	/// values, so they find the same table rows: iPhoneRetina looks up the _iPhone4 row.
	/// </summary>
	public enum RuntimePlatformEnum
	{
		_UnityEditor,
		
		_iPhone,
		_iPhone3G,
		_iPhone3GS,
		_iPhone4,
		_iPhone4S,
		_iPhone5,
		_iPhone5C,
		_iPhone5S,
		_iPhone6,
		_iPhone6Plus,
		_iPhone6S,
		_iPhone6SPlus,
		
		_iPodTouch1Gen,
		_iPodTouch2Gen,
		_iPodTouch3Gen,
		_iPodTouch4Gen,
		_iPodTouch5Gen,
		
		_iPad1Gen,
		_iPad2Gen,
		_iPad3Gen,
		_iPadMini1Gen,
		_iPad4Gen,
		_iPadMini2Gen,
		_iPad5Gen,
		_iPadMini3Gen,
		_iPadAir2,
		_iPadPro1Gen,
		_iPadMini4Gen,

		_iPhoneUnknown,
		_iPodTouchUnknown,
		_iPadUnknown,
		_iOSUnknown,
		
		
		_AndroidPhoneLow,
		_AndroidPhoneMedium,
		_AndroidPhoneHigh,
		_AndroidTabletLow,
		_AndroidTabletMedium,
		_AndroidTabletHigh,
		_ForgeTV,
		_OUYA,
		
		_WebPlayer,
		_WindowsPC,
		_MacOSX,
		_Unrecognized,
		
		// Older names, still used by ALROREN.Platform and MultiplatformRoot.
		MogaHapLpFrontendPhoneBExSwitch,
		/// <summary>
		/// Unknown equals _Unrecognized, the value GetCurrentRuntimePlatform treats as not yet
		/// detected.
		/// </summary>
		Unknown = _Unrecognized, iPhone = _iPhone, iPhone3G = _iPhone3G, iPhone3GS = _iPhone3GS, iPhoneRetina = _iPhone4, iPhone4SRetina = _iPhone4S,
		iPhone5Vertical = _iPhone5, iPhone5SVertical = _iPhone5S, iPhone6Vertical = _iPhone6, iPhone6PlusVertical = _iPhone6Plus,
		iPod1Gen = _iPodTouch1Gen, iPod2Gen = _iPodTouch2Gen, iPod3Gen = _iPodTouch3Gen, iPod4Gen = _iPodTouch4Gen,
		iPadVertical = _iPad1Gen, iPad3 = _iPad2Gen, iPad3Horizontal = _iPad3Gen, iPad4Vertical = _iPad4Gen, iPad5Vertical = _iPad5Gen,
		iPadMiniVertical = _iPadMini1Gen, iPadMini2Vertical = _iPadMini2Gen,
		Android9Vertical = _AndroidPhoneLow, Android10Vertical = _AndroidPhoneMedium, Android11Vertical = _AndroidPhoneHigh,
		Android12Vertical = _AndroidTabletLow, Android13Vertical = _AndroidTabletMedium, Android14Vertical = _AndroidTabletHigh,
		ForgeTV = _ForgeTV, OUYAHorizontal = _OUYA, WebGL = _WebPlayer, WindowsPlayer = _WindowsPC, OSXPlayer = _MacOSX,
	} ;
	


	/// <summary>
	/// Cast to int and passed as the index to QualitySettings.SetQualityLevel, so these must match
	/// the order of the project's quality levels; Fantastic = 5 selects the sixth level.
	/// </summary>
	public enum GraphicsQuality
	{
		Fastest = 0,
		Fast = 1,
		Simple = 2,
		Good = 3,
		Beautiful = 4,
		Fantastic = 5,
	}
	
	/// <summary>
	/// Ordered from cheapest to most expensive; RequireWorldBoxGeo compares these numerically, so
	/// the order carries meaning.
	/// </summary>
	public enum FeatureSetting
	{
		Disable = 0,
		Cheap = 1,
		Expensive = 2,
	}
	
	/// <summary>
	/// One device profile. Only the hardware type is readonly. Each table row is a single instance
	/// handed out by reference, so a write to any other field affects every later reader of that
	/// row.
	/// </summary>
	[Serializable]
	public class PlatformSettings
	{
		public readonly PlatformType HardwarePlatformType;
		/// <summary>
		/// Computed on each read; the Android tablet rows, _ForgeTV, _UnityEditor and _iOSUnknown
		/// also report true because their rows use Pad.
		/// </summary>
		public bool bIsPad { get { return PlatformType.Pad == HardwarePlatformType; } }
		public bool bLowMemoryDevice;
		public bool bFullWater;							// blending grid
		public bool bExpensiveTiles;					// 100 sq tiles w/ textures
		public bool bExpensiveShips;
		public bool bRetinaTextures;
		
		public PlatformSettingsManager.GraphicsQuality graphicsQualityLevel;
		
		public FeatureSetting	Sky;
		public FeatureSetting	WorldBoxGeo;
		/// <summary>
		/// Taken from the table's last column: 1, 2 or 3 for fixed rows, and the floored display
		/// density for the rows from _AndroidPhoneLow through _OUYA, e.g. 2.625 becomes 2.
		/// </summary>
		public float Density = 0;
		
		public PlatformSettings(
			PlatformType inPlatformType,
			bool inLowMemory,
			bool inFullWater,
			bool inExpensiveTiles,
			bool inExpensiveShips,
			bool inRetinaTextures,
			GraphicsQuality inQualityLevel,
			FeatureSetting inSky,
			FeatureSetting inWorldBoxGeo,
			float inDensity
			)
		{
			HardwarePlatformType = inPlatformType;
			bLowMemoryDevice = inLowMemory;
			bFullWater = inFullWater;
			bExpensiveTiles = inExpensiveTiles;
			bExpensiveShips = inExpensiveShips;
			bRetinaTextures = inRetinaTextures;
			graphicsQualityLevel = inQualityLevel;
			Sky = inSky;
			WorldBoxGeo = inWorldBoxGeo;
			Density = inDensity;
		}
	}
	
	/// <summary>
	/// Must stay above m_settings because static field initializers run in textual order and the
	/// Android rows read this while the table is built; moved below, those rows would get Density
	/// 0.
	/// </summary>
	static float actualDensity = DisplayMetricsAndroid.Density;
	/// <summary>
	/// Runs after all static field initializers, including the _Unrecognized default of
	/// m_currentRuntimePlatform further down, so the detected key stored here is not overwritten.
	/// The detected row's quality level is applied before any member is first used.
	/// </summary>
	static PlatformSettingsManager()
	{
		SetCurrentRuntimePlatform(GetActualRuntimePlatformBasedOnHardware());
	}
	
	/// <summary>
	/// Columns follow the constructor: type, low memory, full water, expensive tiles, expensive
	/// ships, retina textures, quality, sky, world box geo, density. A duplicate key, including an
	/// alias of a key already listed, would make this initializer throw when the class is first
	/// touched.
	/// </summary>
	static Dictionary<RuntimePlatformEnum, PlatformSettings > m_settings = new Dictionary<RuntimePlatformEnum, PlatformSettings >()
	{
		{
			RuntimePlatformEnum._UnityEditor,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	1.0f)
		},
		
		
		{
			RuntimePlatformEnum._iPhone,
			new PlatformSettings(PlatformType.Phone,	true,	false,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPhone3G,
			new PlatformSettings(PlatformType.Phone,	true,	false,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPhone3GS,
			new PlatformSettings(PlatformType.Phone,	true,	false,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPhone4,
			new PlatformSettings(PlatformType.Phone,	true,	false,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPhone4S,
			new PlatformSettings(PlatformType.Phone,	true,	true,	false,	false,	false,	GraphicsQuality.Good,				FeatureSetting.Cheap,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPhone5,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPhone5C,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPhone5S,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPhone6,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPhone6Plus,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	3.0f)
		},
		{
			RuntimePlatformEnum._iPhone6S,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPhone6SPlus,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	3.0f)
		},
		
		{
			RuntimePlatformEnum._iPodTouch1Gen,
			new PlatformSettings(PlatformType.Pod,		true,	false,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPodTouch2Gen,
			new PlatformSettings(PlatformType.Pod,		true,	false,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPodTouch3Gen,
			new PlatformSettings(PlatformType.Pod,		true,	false,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPodTouch4Gen,
			new PlatformSettings(PlatformType.Pod,		true,	true,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPodTouch5Gen,
			new PlatformSettings(PlatformType.Pod,		true,	true,	false,	false,	false,	GraphicsQuality.Good,				FeatureSetting.Expensive,	FeatureSetting.Cheap,		2.0f)
		},
		
		{
			RuntimePlatformEnum._iPad1Gen,
			new PlatformSettings(PlatformType.Pad,		true,	false,	false,	false,	false,	GraphicsQuality.Fastest,			FeatureSetting.Disable,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPad2Gen,
			new PlatformSettings(PlatformType.Pad,		true,	true,	true,	true,	false,	GraphicsQuality.Beautiful,			FeatureSetting.Cheap,		FeatureSetting.Cheap,		1.0f)
		},
		{
			RuntimePlatformEnum._iPad3Gen,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Cheap,		FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPadMini1Gen,
			new PlatformSettings(PlatformType.Pad,		true,	true,	true,	true,	false,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	1.0f)
		},
		{
			RuntimePlatformEnum._iPad4Gen,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPadMini2Gen,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPad5Gen,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPadMini3Gen,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPadAir2,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPadPro1Gen,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPadMini4Gen,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},

		{
			RuntimePlatformEnum._iPhoneUnknown,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPodTouchUnknown,
			new PlatformSettings(PlatformType.Pod,		false,	true,	true,	true,	false,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iPadUnknown,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},
		{
			RuntimePlatformEnum._iOSUnknown,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	2.0f)
		},

		//
		// for sale to public
		//
		{
			RuntimePlatformEnum._AndroidPhoneLow,
			new PlatformSettings(PlatformType.Phone,	true,	true,	false,	false,	false,	GraphicsQuality.Good,				FeatureSetting.Disable,		FeatureSetting.Cheap,		Mathf.Floor(actualDensity))
		},
		{
			RuntimePlatformEnum._AndroidPhoneMedium,
			new PlatformSettings(PlatformType.Phone,	true,	true,	true,	true,	false,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	Mathf.Floor(actualDensity))
		},
		{	
			RuntimePlatformEnum._AndroidPhoneHigh,
			new PlatformSettings(PlatformType.Phone,	false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	Mathf.Floor(actualDensity))
		},
		{
			RuntimePlatformEnum._AndroidTabletLow,
			new PlatformSettings(PlatformType.Pad,		true,	false,	false,	false,	false,	GraphicsQuality.Good,				FeatureSetting.Disable,		FeatureSetting.Cheap,		Mathf.Floor(actualDensity))
		},
		{
			RuntimePlatformEnum._AndroidTabletMedium,
			new PlatformSettings(PlatformType.Pad,		true,	true,	true,	true,	false,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	Mathf.Floor(actualDensity))
		},
		{
			RuntimePlatformEnum._AndroidTabletHigh,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	Mathf.Floor(actualDensity))
		},
		
		{
			RuntimePlatformEnum._ForgeTV,
			new PlatformSettings(PlatformType.Pad,		false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	Mathf.Floor(actualDensity))
		},
		{
			RuntimePlatformEnum._OUYA,
			new PlatformSettings(PlatformType.Pod,		true,	true,	true,	true,	false,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	Mathf.Floor(actualDensity))
		},

		
		//
		// dev only
		//
		{
			RuntimePlatformEnum._WebPlayer,
			new PlatformSettings(PlatformType.Pod,		false,	true,	true,	true,	false,	GraphicsQuality.Beautiful,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	1.0f)
		},
		{
			RuntimePlatformEnum._WindowsPC,
			new PlatformSettings(PlatformType.Pod,		false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	1.0f)
		},
		{
			RuntimePlatformEnum._MacOSX,
			new PlatformSettings(PlatformType.Pod,		false,	true,	true,	true,	true,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	1.0f)
		},
		{
			RuntimePlatformEnum._Unrecognized,
			new PlatformSettings(PlatformType.Pod,		false,	true,	true,	true,	false,	GraphicsQuality.Fantastic,			FeatureSetting.Expensive,	FeatureSetting.Expensive,	1.0f)
		},
	};

	
	/// <summary>
	/// _Unrecognized doubles as the not-yet-detected marker even though it is also a real key with
	/// its own row.
	/// </summary>
	static RuntimePlatformEnum m_currentRuntimePlatform = RuntimePlatformEnum._Unrecognized;
	
	/// <summary>
	/// When the stored key is _Unrecognized, this reruns detection and stores the result without
	/// calling QualitySettings. Detection never returns _Unrecognized, so this fires only after
	/// SetCurrentRuntimePlatform(_Unrecognized). That call already applied the _Unrecognized row's
	/// quality, and that quality stays in effect while the key switches to the detected one.
	/// </summary>
	public static RuntimePlatformEnum GetCurrentRuntimePlatform()
	{
		if (m_currentRuntimePlatform == RuntimePlatformEnum._Unrecognized)
		{
			m_currentRuntimePlatform = GetActualRuntimePlatformBasedOnHardware();
		}
		
		return m_currentRuntimePlatform;
	}

	/// <summary>
	/// Returns only _AndroidPhoneLow, _AndroidPhoneHigh, _AndroidTabletLow, _AndroidTabletHigh or
	/// _ForgeTV on every platform, the editor included. The Medium, iOS, desktop and editor rows
	/// are reached only by passing their keys to SetCurrentRuntimePlatform. Each chain below is
	/// first-match-wins, and every branch before the last capability test demotes to Low.
	/// </summary>
	public static RuntimePlatformEnum GetActualRuntimePlatformBasedOnHardware()
	{
		Debug.Log("\n\n\nSystemInfo.maxTextureSize: " + SystemInfo.maxTextureSize
			+ "\nSystemInfo.systemMemorySize: " + SystemInfo.systemMemorySize
			+ "\n\n\n"
			);
		
		RuntimePlatformEnum setting;

		// Height in pixels divided by dots per inch gives inches: 960 / 326 ≈ 2.94 is a phone,
		// 2048 / 264 ≈ 7.76 a tablet. If Screen.dpi is 0, the float division gives infinity, or
		// NaN for height 0, so the test is false and the tablet chain runs.
		bool bIsPhone = (Screen.height / Screen.dpi) < 3.0f;
		Debug.Log("Assuming device is a " + (bIsPhone ? "PHONE" : "TABLET"));
		Debug.Log("Screen.height / Screen.dpi = " + (Screen.height / Screen.dpi));
		
		// Stays 0 unless the string starts with OpenGL ES 1 to 4, so non-ES renderers skip every
		// version test and are judged by graphicsShaderLevel alone.
		int openGLVersion = 0;
		if (SystemInfo.graphicsDeviceVersion.StartsWith("OpenGL ES 1"))
		{
			openGLVersion = 1;
		}
		else if (SystemInfo.graphicsDeviceVersion.StartsWith("OpenGL ES 2"))
		{
			openGLVersion = 2;
		}
		else if (SystemInfo.graphicsDeviceVersion.StartsWith("OpenGL ES 3"))
		{
			openGLVersion = 3;
		}
		else if (SystemInfo.graphicsDeviceVersion.StartsWith("OpenGL ES 4"))
		{
			openGLVersion = 4;
		}

		int maxTexSize = SystemInfo.maxTextureSize;
		// Unity reports this in megabytes, so the 1536 threshold below is 1.5 GB.
		int systemMemory = SystemInfo.systemMemorySize;
		Debug.Log("openGLVersion = " + SystemInfo.graphicsDeviceVersion);
		Debug.Log("openGLVersion = " + openGLVersion);

		if (bIsPhone)
		{
			// Worked path: texture 4096, memory 2048, width 1080, shader level 30 and ES 3 pass
			// the first four tests and reach High via width > 1000. The same device on ES 2 stops
			// at the fourth test as Low because its width is under 1300.
			if ((maxTexSize < 4096) || (systemMemory < 1536))
			{
				setting = RuntimePlatformEnum._AndroidPhoneLow;
			}
			else if (Screen.currentResolution.width <= 960)
			{
				setting = RuntimePlatformEnum._AndroidPhoneLow;
			}
			else if ((SystemInfo.graphicsShaderLevel < 20) || (openGLVersion == 1))
			{
				setting = RuntimePlatformEnum._AndroidPhoneLow;
			}
			else if (((SystemInfo.graphicsShaderLevel == 20) || (openGLVersion == 2)) && (Screen.currentResolution.width < 1300))		// <Nexus 5>
			{
				setting = RuntimePlatformEnum._AndroidPhoneLow;
			}
			// just use shader model and gl
			else if ((SystemInfo.graphicsShaderLevel >= 30) || (openGLVersion == 3))
			{
				// nexus 5 = 1997
				// just after iphone 4s
				if (Screen.currentResolution.width > 1000)
				{
					// Width already passed the > 960 test, so this check only demotes widths 961
					// to 1000 to Low.
					setting = RuntimePlatformEnum._AndroidPhoneHigh;
				}
				else
				{
					setting = RuntimePlatformEnum._AndroidPhoneLow;
				}
			}
			else
			{
				setting = RuntimePlatformEnum._AndroidPhoneLow;
			}
		}
		else
		{
			Debug.Log("Screen.currentResolution.width = " + Screen.currentResolution.width);
			
			// Same four demotions as the phone chain, yielding _AndroidTabletLow.
			if ((maxTexSize < 4096) || (systemMemory < 1536))
			{
				setting = RuntimePlatformEnum._AndroidTabletLow;
			}
			else if (Screen.currentResolution.width <= 960)
			{
				setting = RuntimePlatformEnum._AndroidTabletLow;
			}
			else if ((SystemInfo.graphicsShaderLevel < 20) || (openGLVersion == 1))
			{
				setting = RuntimePlatformEnum._AndroidTabletLow;
			}
			else if (((SystemInfo.graphicsShaderLevel == 20) || (openGLVersion == 2)) && (Screen.currentResolution.width < 1300))		// <Nexus 5>
			{
				setting = RuntimePlatformEnum._AndroidTabletLow;
			}
			// just use shader model and gl
			else if ((SystemInfo.graphicsShaderLevel >= 30) || (openGLVersion >= 3))
			{
				// Unlike the phone chain, the test above also accepts ES 4, and the width bar here
				// is higher: a tablet 1366 wide with shader level 30 ends Low, one 1536 wide ends
				// High.
				if (Screen.currentResolution.width > 1400)
				{
					setting = RuntimePlatformEnum._AndroidTabletHigh;
				}
				else
				{
					setting = RuntimePlatformEnum._AndroidTabletLow;
				}
			}
			else
			{
				setting = RuntimePlatformEnum._AndroidTabletLow;
			}
		}
		
		// Checked after both chains, so a matching device model overrides either classification;
		// lowering the case first makes the match ignore letter case.
		if (SystemInfo.deviceModel.ToLower() == "razer forge")
		{
			setting = RuntimePlatformEnum._ForgeTV;
		}

		Debug.Log("Assuming device is a " + setting.ToString());
		return setting;
	}
	
	/// <summary>
	/// TryGetValue leaves s null when the key has no row, and then the call only logs, keeping the
	/// previous platform and Unity quality level. On success it stores the key and applies the
	/// row's quality with applyExpensiveChanges set to true.
	/// </summary>
	static public void SetCurrentRuntimePlatform(RuntimePlatformEnum setting)
	{
		PlatformSettings s;
		m_settings.TryGetValue(setting, out s);
		if (s != null)
		{
			m_currentRuntimePlatform = setting;
			QualitySettings.SetQualityLevel((int)(s.graphicsQualityLevel), true);
		}
		else
		{
			Debug.Log(string.Format("ERROR - no platform settings configured for platform type '{0}'!", setting.ToString() ));
		}
	}
	
	/// <summary>
	/// Looks up the current key; a missing row logs and falls back to the _Unrecognized row, which
	/// is null only if that row is removed too. The table's own instance is returned, so writes to
	/// it persist.
	/// </summary>
	static public PlatformSettings GetCurrentPlatformSettings()
	{
		RuntimePlatformEnum plat = GetCurrentRuntimePlatform();
		PlatformSettings s;
		m_settings.TryGetValue(plat, out s);
		if (s == null)
		{
			Debug.Log(string.Format("ERROR - no platform settings configured for platform type '{0}'!", plat.ToString() ));
			m_settings.TryGetValue(RuntimePlatformEnum._Unrecognized, out s);
		}
		return s;
	}
	
	/// <summary>
	/// Reports the profile's stored value, which can differ from Unity's active level after
	/// SetQualityLevel or a direct QualitySettings change.
	/// </summary>
	public static GraphicsQuality GetCurrentQualityLevel()
	{
		PlatformSettings settings = GetCurrentPlatformSettings();
		return settings.graphicsQualityLevel;
	}
	
	/// <summary>
	/// Writes into the current platform's shared row without calling QualitySettings. Unity's
	/// active level changes only when a later SetCurrentRuntimePlatform for this platform applies
	/// the stored value.
	/// </summary>
	public static void SetQualityLevel(GraphicsQuality quality)
	{
		PlatformSettings settings = GetCurrentPlatformSettings();
		settings.graphicsQualityLevel = quality;
	}
	
	public static void SetPlaformBasedOnQualityLevel()
	{
	}
	
	// in-game dev buttons
	public static bool m_ingameDevButtons = false;
}
