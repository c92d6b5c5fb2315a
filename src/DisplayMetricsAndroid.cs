using UnityEngine;

/// <summary>
/// Android display metrics: Density is the logical density Android reports, the screen's dots per
/// inch over the 160 dpi baseline.
/// </summary>
public static class DisplayMetricsAndroid
{
	public static float Density
	{
		get { return Screen.dpi / 160f; }
	}
}
