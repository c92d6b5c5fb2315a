/*
 * Shows a one-button alert with a sound; OK or back closes it and runs the optional callback as a
 * close action.
 */
using UnityEngine;

public class AlertPrompt : GenericPrompt
{
    public void SetupAndShow(string title, string body, System.Action dismissCallback = null)
    {
        SetTitle(title);
        SetBody(body);
        PlaySound();
        AddCloseAction(dismissCallback);
        Show();
    }

    public void OnOKPressed()
    {
        Close();
    }
	
	public override void OnBackPressed()
	{
		OnOKPressed();
	}
}
