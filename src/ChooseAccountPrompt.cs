/*
 * A prompt shown when a social account already belongs to another player. It asks whether to merge
 * into either profile, switch profiles, or stay. SetupAndShow fills in the labels, ticks the first
 * merge option by default, and registers a close action that passes m_accountChoice to the caller.
 * Confirm and cancel each set m_accountChoice before calling Close, so the close action reports
 * their choice.
 */
using System;
using UnityEngine;

public class ChooseAccountPrompt : GenericPrompt
{
	public enum ChooseAccountEnum
	{
		StayWithFirst = 0,
		MergeToFirst = 1,
		MergeToSecond = 2,
		SwitchToSecond = 3
	}

	[SerializeField]
	private UICheckbox m_mergeIntoFirstCheckbox;

	[SerializeField]
	private UILabel m_mergeIntoFirstLabel;

	[SerializeField]
	private UICheckbox m_mergeIntoSecondCheckbox;

	[SerializeField]
	private UILabel m_mergeIntoSecondLabel;

	[SerializeField]
	private UICheckbox m_switchToFirstCheckbox;

	[SerializeField]
	private UILabel m_switchToFirstLabel;

	/// <summary>
	/// The close action reads this field, so it must be set before Close. If the prompt closes
	/// another way, the field still holds its default of 0, which is StayWithFirst.
	/// </summary>
	private ChooseAccountEnum m_accountChoice;

	public void SetupAndShow(string socialNetworkName, BackendPublicProfile firstPlayer, BackendPublicProfile secondPlayer, Action<ChooseAccountEnum> callback)
	{
		BodyLabel.text = string.Format("Your {0} is already associated with {1}", socialNetworkName, secondPlayer.DisplayName);
		m_mergeIntoFirstCheckbox.isChecked = true;
		m_mergeIntoFirstLabel.text = string.Format("Merge into {0}", firstPlayer.DisplayName);
		m_mergeIntoSecondCheckbox.isChecked = false;
		m_mergeIntoSecondLabel.text = string.Format("Merge into {0}", secondPlayer.DisplayName);
		m_switchToFirstCheckbox.isChecked = false;
		m_switchToFirstLabel.text = string.Format("Switch to {0}", secondPlayer.DisplayName);
		// The callback runs when the prompt closes, not when a button is pressed. Whatever is
		// stored in m_accountChoice at that moment becomes the result.
		AddCloseAction(delegate
		{
			callback(m_accountChoice);
		});
		Show();
	}

	public void OnConfirmPressed()
	{
		// The checkboxes are checked in order and the first ticked one wins. If none is ticked,
		// the result is SwitchToSecond.
		if (m_mergeIntoFirstCheckbox.isChecked)
		{
			m_accountChoice = ChooseAccountEnum.MergeToFirst;
		}
		else if (m_mergeIntoSecondCheckbox.isChecked)
		{
			m_accountChoice = ChooseAccountEnum.MergeToSecond;
		}
		else
		{
			m_accountChoice = ChooseAccountEnum.SwitchToSecond;
		}
		Close();
	}

	public void OnCancelPressed()
	{
		m_accountChoice = ChooseAccountEnum.StayWithFirst;
		Close();
	}
}
