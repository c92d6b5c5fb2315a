/*
 * Maps the running device to a Platform.Target value and supplies a reference resolution per
 * target for UI layout. Get translates PlatformSettingsManager's runtime platform into a Target.
 * The Is* helpers classify a Target by where its numeric value falls between the Start/End marker
 * members, so they depend on the enum's declaration order. Resolutions is a static table filled
 * once, when the class is first used.
 */
using System.Collections.Generic;

/// <summary>This stores information related to assets created for NGUI tablet and phone support.
/// All assets are created at resolutions.

namespace ALROREN {

	public class Platform 
	{
		/// <summary>Resolution struct to hold various platforms target sizes</summary>
		public struct Resolution
		{
			/// <summary>
			/// Both dimensions are readonly and set only by the constructor, so a Resolution cannot
			/// change once it is stored in Resolutions.
			/// </summary>
			public readonly int Width;
			public readonly int Height;
			
			/// <summary>Constructor</summary>
			/// <param name="width">Width for a given platform</param>
			/// <param name="height">Height for a given platform</param>
			public Resolution(int width, int height) 
			{
				Width = width;
				Height = height;
			}			
		}

        /// <summary>Needs to line up with ALROREN.AssetPipeline.ResolutionType</summary>
		public enum Target
	    {
			/// <summary>
			/// Unknown is -1, so it sits below every Start marker and no range check here accepts
			/// it. The remaining members count up from 0 in declaration order.
			/// </summary>
			Unknown = -1,
			
			/// <summary>
			/// The Start and End members are only range markers, and the checks compare against
			/// them strictly. A value belongs to a group only when it is declared between that
			/// group's markers. Inserting a new member therefore shifts the numeric value of every
			/// member after it.
			/// </summary>
			iPhoneStart,
			iPhone,
            iPhone3G,
            iPhone3GS,
            iPhone4,
			iPhone4S,
			iPhone5C,
			iPhone5S,
			iPhone6,
			iPhone6Plus,
			/// <summary>
			/// The Android phone members lie inside the iPhoneStart..iPhoneEnd range, so IsIPhone
			/// returns true for them too.
			/// </summary>
			AndroidPhoneHighEnd,
			AndroidPhoneMidEnd,
			AndroidPhoneLowEnd,
			iPhoneEnd,

			iPodStart,
			iPodTouch1Gen,
			iPodTouch2Gen,
			iPodTouch3Gen,
            iPodTouch4Gen,
			iPodEnd,
			
			tabletStart,
            /// <summary>
            /// The iPad markers are nested inside tabletStart..tabletEnd, so every iPad target also
            /// satisfies IsTablet.
            /// </summary>
            iPadStart,
            iPad1Gen,
            iPad2Gen,
            iPad3Gen,
            iPadMini1Gen,
            iPad4Gen,
			iPadMini2Gen,
			iPad5Gen,
			iPadEnd,
			
			/// <summary>
			/// Android tablets, ForgeTV and OUYA lie in the tablet range but outside the iPad
			/// range. For example, IsTablet(OUYA) is true and IsIPad(OUYA) is false.
			/// </summary>
			AndroidTabletHighEnd,
			AndroidTabletMidEnd,
			AndroidTabletLowEnd,
			
			ForgeTV,
			OUYA,
			
			tabletEnd,
			
			/// <summary>
			/// These members come after tabletEnd, so none of the range checks accept them.
			/// </summary>
			StandaloneWindows,
	        StandaloneOSX,
	        WebPlayer
	    }

	    /// <summary>
	    /// Indexing this table with a Target that has no entry throws KeyNotFoundException.
	    /// Examples are Unknown, iPodTouch4Gen, StandaloneOSX, WebPlayer and the markers.
	    /// Resolution is a struct, so the Android and ForgeTV entries keep the Screen.width and
	    /// Screen.height values read when the static initializer ran. Later screen changes do not
	    /// show up in those entries.
	    /// </summary>
	    public static readonly Dictionary<Platform.Target, Resolution> Resolutions =  new Dictionary<Target, Resolution>()
	    {
	        {Target.iPhone            , new Resolution(320, 480)},
            {Target.iPhone3G          , new Resolution(320, 480)},
            {Target.iPhone3GS         , new Resolution(320, 480)},
            {Target.iPodTouch1Gen     , new Resolution(320, 480)},
            {Target.iPodTouch2Gen     , new Resolution(320, 480)},
            {Target.iPodTouch3Gen     , new Resolution(320, 480)},
            {Target.iPad1Gen          , new Resolution(1024, 768)},
            {Target.iPad2Gen          , new Resolution(1024, 768)},
            {Target.iPad3Gen          , new Resolution(2048, 1536)},
            {Target.iPadMini1Gen      , new Resolution(1024, 768)},
            {Target.iPad4Gen          , new Resolution(2048, 1536)},
            {Target.iPadMini2Gen      , new Resolution(2048, 1536)},
            {Target.iPad5Gen          , new Resolution(2048, 1536)},
	        {Target.iPhone4	          , new Resolution(960, 640)},
			{Target.iPhone4S	      , new Resolution(960, 640)},
			{Target.iPhone5C	      , new Resolution(1136, 640)},
			{Target.iPhone5S	      , new Resolution(1136, 640)},
			{Target.iPhone6			  , new Resolution(1334,750)},
			{Target.iPhone6Plus       , new Resolution(1920,1080)},
			{Target.AndroidPhoneLowEnd , new Resolution(UnityEngine.Screen.width,UnityEngine.Screen.height)},
			{Target.AndroidPhoneMidEnd , new Resolution(UnityEngine.Screen.width,UnityEngine.Screen.height)},
			{Target.AndroidPhoneHighEnd , new Resolution(UnityEngine.Screen.width,UnityEngine.Screen.height)},
			{Target.AndroidTabletLowEnd , new Resolution(UnityEngine.Screen.width,UnityEngine.Screen.height)},
			{Target.AndroidTabletMidEnd , new Resolution(UnityEngine.Screen.width,UnityEngine.Screen.height)},
			{Target.AndroidTabletHighEnd , new Resolution(UnityEngine.Screen.width,UnityEngine.Screen.height)},
			{Target.ForgeTV          , new Resolution(UnityEngine.Screen.width,UnityEngine.Screen.height)},
			{Target.OUYA	          , new Resolution(1280,720)},
			{Target.StandaloneWindows , new Resolution(1280,720) }
	    };


		/// <summary>
		/// The result starts as Unknown. The explicit Unknown case and any runtime platform without
		/// a case also yield Unknown.
		/// </summary>
		public static Target Get()
		{
			Target result = Target.Unknown;
		
			switch ( PlatformSettingsManager.GetCurrentRuntimePlatform() ) {
				case PlatformSettingsManager.RuntimePlatformEnum.Unknown:
					result = Target.Unknown;
					break;
				case PlatformSettingsManager.RuntimePlatformEnum.iPhone: 
					result = Target.iPhone;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPhone3G: 
					result = Target.iPhone3G;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPhone3GS: 
					result = Target.iPhone3GS;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPhoneRetina: 
					result = Target.iPhone4;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPhone4SRetina: 
					result = Target.iPhone4S;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPhone5Vertical: 
					result = Target.iPhone5C;
					break;
				case PlatformSettingsManager.RuntimePlatformEnum.iPhone5SVertical: 
                    result = Target.iPhone5S;
					break;

				case PlatformSettingsManager.RuntimePlatformEnum.iPhone6Vertical: 
                    result = Target.iPhone6;
					break;

				case PlatformSettingsManager.RuntimePlatformEnum.iPhone6PlusVertical: 
					result = Target.iPhone6Plus;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPod1Gen: 
					result = Target.iPodTouch1Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPod2Gen: 
					result = Target.iPodTouch2Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPod3Gen: 
					result = Target.iPodTouch3Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPod4Gen: 
					result = Target.iPodTouch4Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPadVertical: 
					result = Target.iPad1Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPad3: 
					result = Target.iPad2Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPad3Horizontal: 
					result = Target.iPad3Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPad4Vertical: 
					result = Target.iPad4Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPad5Vertical: 
					result = Target.iPad5Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPadMiniVertical: 
					result = Target.iPadMini1Gen;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.iPadMini2Vertical: 
					result = Target.iPadMini2Gen;
					break;
					
				// This value is handled explicitly but gives the same Unknown result as the
				// default branch.
				case PlatformSettingsManager.RuntimePlatformEnum.MogaHapLpFrontendPhoneBExSwitch: 
					result = Target.Unknown;
					break;
					
				// The Android runtime platforms map in ascending order onto the three phone tiers
				// and then the three tablet tiers. For example, Android12Vertical gives
				// AndroidTabletLowEnd.
				case PlatformSettingsManager.RuntimePlatformEnum.Android9Vertical: 
					result = Target.AndroidPhoneLowEnd;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.Android10Vertical: 
					result = Target.AndroidPhoneMidEnd;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.Android11Vertical: 
					result = Target.AndroidPhoneHighEnd;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.Android12Vertical: 
					result = Target.AndroidTabletLowEnd;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.Android13Vertical: 
					result = Target.AndroidTabletMidEnd;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.Android14Vertical: 
					result = Target.AndroidTabletHighEnd;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.ForgeTV: 
					result = Target.ForgeTV;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.OUYAHorizontal: 
					result = Target.OUYA;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.WebGL: 
					result = Target.WebPlayer;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.WindowsPlayer: 
					result = Target.StandaloneWindows;
					break;
					
				case PlatformSettingsManager.RuntimePlatformEnum.OSXPlayer: 
					result = Target.StandaloneOSX;
					break;
					
				default:	 
					result = Target.Unknown;
					break;
			}
		
			return result;
		}
		
		/// <summary>
		/// The strict bounds exclude the markers themselves. For example, iPad3Gen returns true,
		/// while iPadStart and iPadEnd return false.
		/// </summary>
		public static bool IsIPad(Target target)
		{
			return ( Target.iPadStart < target && target < Target.iPadEnd);
		}
		
		public static bool IsTablet(Target target)
		{
			return ( Target.tabletStart < target && target < Target.tabletEnd);
		}

		/// <summary>
		/// The parameterless overloads call Get each time, so they reflect the current runtime
		/// platform rather than a stored value.
		/// </summary>
		public static bool IsIPad()
		{
			Target platform = Platform.Get();
			return IsIPad(platform);
		}
		
		public static bool IsIPhone(Target target)
		{
			return (target < Target.iPhoneEnd && Target.iPhoneStart < target);
		}
		
		public static bool IsIPhone()
		{
			Target target = Platform.Get();
			// This is the same range test as IsIPhone(Target), written inline.
			bool iPhone = (target < Target.iPhoneEnd && Target.iPhoneStart < target);
			return iPhone;
		}

		/// <summary>
		/// Only an exact iPhone6Plus match counts here; no range is involved.
		/// </summary>
		public static bool IsIPhone6Plus()
		{
			Target target = Platform.Get();
			return target == Target.iPhone6Plus;
		}
		
		public static bool IsIPod(Target target)
		{

			return (target < Target.iPodEnd && Target.iPodStart < target);
		}
		
		public static bool IsIPod()
		{
			Target target = Platform.Get();
			return IsIPod(target);	
		}

        public static bool IsConsole()
        {
            Target target = Platform.Get();
            return IsConsole(target);
        }

        /// <summary>
        /// Only ForgeTV counts as a console. OUYA, which is in the tablet range, does not.
        /// </summary>
        public static bool IsConsole(Target target)
        {
            return (target == Target.ForgeTV);
        }
	};
	
}// namespace ALROREN
