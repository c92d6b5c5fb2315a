// Stand-in for Prime31's Etcetera plugin (EtceteraAndroid, EtceteraAndroidManager): native web views and
// review prompts. Nothing is shown on this device, so no event fires.
using System;

public static class EtceteraAndroidManager
{
	public static event Action webViewCancelledEvent;
}

public static class EtceteraAndroid
{
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
	{
	}

	public static void inlineWebViewShow(string url, int x, int y, int width, int height)
	{
	}

	public static void inlineWebViewClose()
	{
	}
}
