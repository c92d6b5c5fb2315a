/*
 * Shows a prompt with a title and body and, after closing it, passes the choice to the stored
 * callback: true for Yes, false for No.
 */
using System;
using UnityEngine;

public class YesNoPrompt : GenericPrompt
{
	private Action<bool> m_choiceCallback;

	public void SetupAndShow(string title, string body, Action<bool> choiceCallback)
	{
		SetTitle(title);
		SetBody(body);
		PlaySound();
		m_choiceCallback = choiceCallback;
		Show();
	}

	public void OnYesPressed()
	{
		Close();
		m_choiceCallback(true);
	}

	public void OnNoPressed()
	{
		Close();
		m_choiceCallback(false);
	}
}
