/*
 * Slides this object between two serialized local positions with a 0.25 s ease-in-out tween on
 * idle hide and show. Awake places it at the shown position, and platforms whose settings set
 * bIsPad never move it.
 */
using UnityEngine;

public class AutoHiddenElement : MonoBehaviour
{
	[SerializeField] private Vector3 shownLocalPosition;
	[SerializeField] private Vector3 hiddenLocalPosition;

	private void Awake()
	{
		transform.localPosition = shownLocalPosition;
	}

	public void OnIdleHide()
	{		
		if (!PlatformSettingsManager.GetCurrentPlatformSettings().bIsPad)
		{
			TweenPosition tweenPos = TweenPosition.Begin(gameObject, 0.25f, hiddenLocalPosition);
			tweenPos.method = UITweener.Method.EaseInOut;
		}
	}

	public void OnIdleShow()
	{
		if (!PlatformSettingsManager.GetCurrentPlatformSettings().bIsPad)
		{
			TweenPosition tweenPos = TweenPosition.Begin(gameObject, 0.25f, shownLocalPosition);
			tweenPos.method = UITweener.Method.EaseInOut;
		}
	}
}
