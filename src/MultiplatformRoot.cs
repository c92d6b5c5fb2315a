/*
 * Sets the UIRoot on the same GameObject to a fixed manual height, chosen by the running platform
 * from Platform.Resolutions. On Android and ForgeTV it also forces the screen to the stored
 * resolution in fullscreen. Any platform that falls to the default branch leaves the UIRoot
 * unchanged.
 */
using UnityEngine;
using ALROREN;

public class MultiplatformRoot : MonoBehaviour
{
	[HideInInspector]
    public UIRoot Root = null;
	
	public void Awake()
	{
        // Every branch except default dereferences Root, so a UIRoot component must be present on
        // this GameObject.
        Root = GetComponent<UIRoot>();
        switch(PlatformSettingsManager.GetCurrentRuntimePlatform())
        {
            // iPadVertical uses the iPad1Gen height, 768. The later iPad runtime platforms below
            // all use the iPad3Gen height, 1536.
            case PlatformSettingsManager.RuntimePlatformEnum.iPadVertical:
            {
                Root.automatic = false;
                Root.manualHeight = Platform.Resolutions[Platform.Target.iPad1Gen].Height;
                break;
            }
            case PlatformSettingsManager.RuntimePlatformEnum.iPad3:
            case PlatformSettingsManager.RuntimePlatformEnum.iPad3Horizontal:
            case PlatformSettingsManager.RuntimePlatformEnum.iPadMiniVertical:
            case PlatformSettingsManager.RuntimePlatformEnum.iPad4Vertical:
            case PlatformSettingsManager.RuntimePlatformEnum.iPadMini2Vertical:
            case PlatformSettingsManager.RuntimePlatformEnum.iPad5Vertical:
            {
                Root.automatic = false;
                Root.manualHeight = Platform.Resolutions[Platform.Target.iPad3Gen].Height;
                break;
            }
            case PlatformSettingsManager.RuntimePlatformEnum.Android9Vertical:
            case PlatformSettingsManager.RuntimePlatformEnum.Android10Vertical:
            case PlatformSettingsManager.RuntimePlatformEnum.Android11Vertical:
            case PlatformSettingsManager.RuntimePlatformEnum.Android12Vertical:
            case PlatformSettingsManager.RuntimePlatformEnum.Android13Vertical:
            case PlatformSettingsManager.RuntimePlatformEnum.Android14Vertical:
            case PlatformSettingsManager.RuntimePlatformEnum.ForgeTV:
            {
                // Each case here maps through Get to an Android or ForgeTV target, and every one
                // of those has a table entry, so the lookup cannot miss. Those entries hold the
                // screen size captured when Platform was first used, and SetResolution re-applies
                // that captured size.
                Platform.Resolution platformResolution = Platform.Resolutions[Platform.Get()];
                Root.automatic = false;
                Root.manualHeight = platformResolution.Height;
                Screen.SetResolution(platformResolution.Width, platformResolution.Height, true);
                break;
            }
            // OUYA and WindowsPlayer both end up with a manual height of 720.
            case PlatformSettingsManager.RuntimePlatformEnum.OUYAHorizontal:
            {
                Root.automatic = false;
                Root.manualHeight = Platform.Resolutions[Platform.Target.OUYA].Height;
                break;
            }
            case PlatformSettingsManager.RuntimePlatformEnum.WindowsPlayer:
            {
                Root.automatic = false;
                Root.manualHeight = Platform.Resolutions[Platform.Target.StandaloneWindows].Height;
                break;
            }
            default:
            {
                break;
            }
        }
	}
}
