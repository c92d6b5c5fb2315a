// Stand-in for Prime31's Etcetera plugin (EtceteraAndroid, EtceteraAndroidManager): native web views and
// review prompts. No native view opens here, so no event fires; what it was asked to show is kept and printed
// on the display.
using System;
using System.Collections.Generic;

public static class EtceteraAndroidManager
{
	public static event Action webViewCancelledEvent;
}

public static class EtceteraAndroid
{
	/// <summary>The web view addresses and review prompt messages asked for, in order.</summary>
	public static readonly List<string> Shown = new List<string>();

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
	{
		Shown.Add(message);
		Console.WriteLine("[review prompt] \"" + title + "\" \"" + message + "\"");
	}

	public static void inlineWebViewShow(string url, int x, int y, int width, int height)
	{
		Shown.Add(url);
		Console.WriteLine("[web view] " + url);
	}

	public static void inlineWebViewClose()
	{
	}
}
