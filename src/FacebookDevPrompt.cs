/*
 * A prompt that takes a login access token from the system clipboard and hands it to
 * GotAccessTokenCallback. It accepts either a bare token or a full login redirect URL.
 */
using System;
using System.Reflection;
using UnityEngine;

public class FacebookDevPrompt : ModalPrompt
{
	public Action<string> GotAccessTokenCallback;

	public Action CancelledLogin;

	public void OnFacebookLoginPressed()
	{
		string clipboard = GetClipboard();
		clipboard = clipboard.Trim();
		if (clipboard.Length == 0)
		{
			UI.Alert("Avast!", "The clipboard is empty, try again.");
			return;
		}
		// A full redirect URL is cut down to the text between the access_token key and expires_in.
		// For "login_success.html#access_token=ABC&expires_in=0", the start skips the 12-character
		// key plus the "=" (hence 13), and the end stops one character before expires_in, dropping
		// the "&". That leaves "ABC".
		if (clipboard.Contains("login_success.html") && clipboard.Contains("access_token") && clipboard.Contains("expires_in"))
		{
			int tokenStart = clipboard.IndexOf("access_token") + 13;
			clipboard = clipboard.Substring(tokenStart, clipboard.IndexOf("expires_in") - 1 - tokenStart);
		}
		// The panel is disabled before the callback runs. The callback is invoked without a null
		// check, so it must be assigned before this button can be pressed.
		SetPanelEnabled(false, this);
		GotAccessTokenCallback(clipboard);
		Close();
	}

	public void OnCancelPressed()
	{
		if (CancelledLogin != null)
		{
			CancelledLogin();
		}
		Close();
	}

	private string GetClipboard()
	{
		Type typeFromHandle = typeof(GUIUtility);
		// The clipboard is read through reflection, using GUIUtility's non-public static
		// systemCopyBuffer property. If that property is not found, an empty string is returned
		// and the caller shows the empty-clipboard alert.
		PropertyInfo property = typeFromHandle.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
		if (property != null)
		{
			return property.GetValue(null, null) as string;
		}
		return string.Empty;
	}
}
