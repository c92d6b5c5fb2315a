using UnityEngine;

public class NewsPanel : Panel
{
	public UIWidget webViewContainer;

	public void Initialize(bool needToRefreshCache)
	{
		// Subscribing on every Initialize adds a handler each time; close handlers remove one.
		EtceteraAndroidManager.webViewCancelledEvent += OnClosePressed;
		string empty = string.Empty;
		// A random query parameter changes the URL so a cached page is not reused.
		empty = ((!needToRefreshCache) ? OnlineDefines.UriAoBNewsPage : string.Format("{0}?cachebuster={1}", OnlineDefines.UriAoBNewsPage, Random.Range(0, int.MaxValue)));
		// Corners 1 and 3 are the opposite corners; screen pixels are divided by density for the
		// web view's units.
		Vector3[] array = NGUIMath.CalculateWidgetCorners(webViewContainer);
		Vector3 vector = UICamera.currentCamera.WorldToScreenPoint(array[1]);
		Vector3 vector2 = UICamera.currentCamera.WorldToScreenPoint(array[3]);
		float density = PlatformSettingsManager.GetCurrentPlatformSettings().Density;
		float num = vector.x / density;
		float num2 = ((float)Screen.height - vector.y) / density;
		// Example: corners at x 100 and 500 with density 2 give x 50 and width 200.
		float width = vector2.x / density - num;
		float height = (vector.y - vector2.y) / density;
		EtceteraAndroid.inlineWebViewShow(empty, (int)num, (int)num2, (int)width, (int)height);
	}

	public void OnClosePressed()
	{
		// Closes the native view and unsubscribes before popping the panel.
		EtceteraAndroid.inlineWebViewClose();
		EtceteraAndroidManager.webViewCancelledEvent -= OnClosePressed;
		Singleton<AobPanelManager>.Instance.PopFlow();
	}

	public override void OnBackPressed()
	{
		// Back closes the view but leaves popping to the caller.
		EtceteraAndroid.inlineWebViewClose();
		EtceteraAndroidManager.webViewCancelledEvent -= OnClosePressed;
	}
}
