/*
 * Draws a horizontal gauge by scaling the foreground sprite's x scale to a fraction of a given
 * width.
 */
using UnityEngine;

public class LineGauge : MonoBehaviour
{
	public UISprite Foreground;

	public void UpdateDisplay(float t, float maxWidth)
	{
		if (Foreground != null)
		{
			// t is clamped to [0, 1], so the bar never exceeds maxWidth or goes negative. For
			// example, t = 1.4 with maxWidth = 200 gives an x scale of 200.
			t = Mathf.Clamp01(t);
			Vector3 localScale = Foreground.transform.localScale;
			Foreground.transform.localScale = new Vector3(t * maxWidth, localScale.y, localScale.z);
		}
	}
}
