/*
 * Shows a news web page in an inline Android web view, placed over the screen area of
 * webViewContainer. Initialize subscribes to the web view's cancelled event and opens the view.
 * Both close paths close the view and unsubscribe, and only OnClosePressed also pops the panel.
 */
using UnityEngine;

public class NewsPanel : Panel
{
	public UIWidget webViewContainer;

	public void Initialize(bool needToRefreshCache)
	{
		EtceteraAndroidManager.webViewCancelledEvent += OnClosePressed;
		// When a refresh is needed, a random cachebuster query value is appended so a cached copy
		// of the page is not reused.
		string url = ((!needToRefreshCache) ? OnlineDefines.UriAoBNewsPage : string.Format("{0}?cachebuster={1}", OnlineDefines.UriAoBNewsPage, Random.Range(0, int.MaxValue)));
		Vector3[] corners = NGUIMath.CalculateWidgetCorners(webViewContainer);
		// Corners 1 and 3 are the widget's top-left and bottom-right corners in world space. They
		// are converted to screen pixels, whose y origin is at the bottom.
		Vector3 topLeft = UICamera.currentCamera.WorldToScreenPoint(corners[1]);
		Vector3 bottomRight = UICamera.currentCamera.WorldToScreenPoint(corners[3]);
		float density = PlatformSettingsManager.GetCurrentPlatformSettings().Density;
		float left = topLeft.x / density;
		// Screen y is flipped for the web view's top-based coordinates, and every value is divided
		// by the platform density. For example, with density 2, a screen height of 1000, top-left
		// (100, 900) and bottom-right (700, 300), the result is left 50, top 50, width 300 and
		// height 300.
		float top = (Screen.height - topLeft.y) / density;
		float width = bottomRight.x / density - left;
		float height = (topLeft.y - bottomRight.y) / density;
		EtceteraAndroid.inlineWebViewShow(url, (int)left, (int)top, (int)width, (int)height);
	}

	public void OnClosePressed()
	{
		EtceteraAndroid.inlineWebViewClose();
		// Unsubscribing stops a later cancel event from running this handler again. That matters
		// because each Initialize call subscribes once more.
		EtceteraAndroidManager.webViewCancelledEvent -= OnClosePressed;
		Singleton<AobPanelManager>.Instance.PopFlow();
	}

	public override void OnBackPressed()
	{
		EtceteraAndroid.inlineWebViewClose();
		EtceteraAndroidManager.webViewCancelledEvent -= OnClosePressed;
	}
}
