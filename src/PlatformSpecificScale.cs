/*
 * On enable, applies a configured local scale, position or both when the current runtime platform
 * is among the selected platforms.
 */
using UnityEngine;

// Store view layout containers
public class PlatformSpecificScale : MonoBehaviour 
{
    public PlatformSettingsManager.RuntimePlatformEnum supportedPlatforms;
    public bool applyScale;
    public Vector3 scaleValue;
    public bool applyPosition;
    public Vector3 positionValue;

    void OnEnable()
    {
        // Platforms are bit flags: the current platform's enum value picks the bit, e.g. value 2
        // tests mask bit 4.
        if((supportedPlatforms & ((PlatformSettingsManager.RuntimePlatformEnum)(1 << (int)PlatformSettingsManager.GetCurrentRuntimePlatform()))) != 0)
        {
            if(applyScale)
            {
                transform.localScale = scaleValue;
            }

            if(applyPosition)
            {
                transform.localPosition = positionValue;
            }
        }
    }
}
