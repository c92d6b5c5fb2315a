using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Yes/no dialog whose buttons take taps only after a delay; the choice is reported once, when the
/// dialog closes.
/// </summary>
public class GenericDialogPrompt : ModalPrompt
{
	public UILabel m_header;
	public UILabel m_body;

	[SerializeField]
	private BootyButton m_yesButton;

	[SerializeField]
	private BootyButton m_noButton;

	private bool m_deselectable = false;
	private bool m_choice = false;

	/// <summary>
	/// Lets the back button dismiss the dialog, which reports false.
	/// </summary>
	public void MakeDeselectable()
	{
		m_deselectable = true;
	}

	public void Initialize(Action<bool> choiceCallback, float interactivityDelay)
	{
		AddCloseAction(() => { if (choiceCallback != null) choiceCallback(m_choice); });
		m_yesButton.RegisterCallback(() => Choose(true));
		m_noButton.RegisterCallback(() => Choose(false));
		StartCoroutine(ActivateButtons(interactivityDelay));
	}

	private IEnumerator ActivateButtons(float delay)
	{
		m_yesButton.Activated = m_noButton.Activated = false;
		yield return new WaitForSeconds(delay);
		m_yesButton.Activated = m_noButton.Activated = true;
	}

	private void Choose(bool choice)
	{
		m_choice = choice;
		Close();
	}

	public override void OnBackPressed()
	{
		if (m_deselectable)
		{
			base.OnBackPressed();
		}
	}
}
