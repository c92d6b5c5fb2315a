/*
 * Shows a confirm/cancel prompt on top of GenericPrompt and reports the choice through an optional
 * bool callback. Confirm sets the stored choice to true before closing. Cancel and the back button
 * close with it unchanged.
 */
using UnityEngine;

public class Alert2ButtonPrompt : GenericPrompt
{
    public UILabel ConfirmButtonLabel;
    public UILabel CancelButtonLabel;

    private bool m_choice = false;

	public void SetupAndShow(string title, string body, string confirmButtonTitle, string cancelButtonTitle, System.Action<bool> dismissCallback = null)
    {
        SetTitle(title);
        SetBody(body);
        ConfirmButtonLabel.text = LocalizationManager.Instance.GetString(confirmButtonTitle);
        CancelButtonLabel.text = LocalizationManager.Instance.GetString(cancelButtonTitle);

        // The lambda reads m_choice when the prompt closes, not now, so it sees the true written
        // by OnConfirmPressed before Close.
        AddCloseAction(()=>{ if (dismissCallback != null) dismissCallback(m_choice); });
        Show();
    }

    public void OnConfirmPressed()
    {
        m_choice = true;
        Close();
    }

    public void OnCancelPressed()
    {
        Close();
    }

	public override void OnBackPressed()
	{
		OnCancelPressed();
	}
}
