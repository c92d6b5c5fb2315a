/*
 * Asks for confirmation on click and runs the widget's callback only if the user confirms;
 * cancelling plays cancelClip instead.
 */
using UnityEngine;

public class SurrenderButton : InGameUIWidget
{
	[SerializeField]
	private AudioClip cancelClip;

    protected override void OnClick()
    {
        UI.AlertConfirmCancel("Are you sure?", "If you surrender, you will not gain any XP or currency.",
            "Surrender", "Cancel", surrenderGameDialogCallback);
    }

    public void surrenderGameDialogCallback(bool doSubmit)
    {
        if (doSubmit)
        {
            PerformCallback();
        }
        else
        {
            NGUITools.PlaySound(cancelClip);
        }
    }
}
