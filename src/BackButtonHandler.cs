/*
 * Turns the Escape key into a back press for one button, and only while AobPanelManager input is
 * enabled. With no owner, it clicks the linked button when that button is active and no modal
 * prompt is open, and otherwise sends OnClick to its own object. With an owner that allows popping
 * on back, prompts go to ModalPrompt, while the top panel or a header goes to
 * OnPanelBackButtonPressed when no modal prompt is open.
 */
using UnityEngine;

public class BackButtonHandler : MonoBehaviour
{
	public Panel ButtonOwner;

	public BootyButton bootyButton;

	public AudioClip backPressedAudioClip;

	private bool m_IsPanelPrompt;

	public float volume = 1f;

	public float pitch = 1f;

	/// <summary>
	/// Evaluated once, so ButtonOwner must be assigned before Awake runs.
	/// </summary>
	private void Awake()
	{
		m_IsPanelPrompt = ButtonOwner is Prompt;
	}

	public void Update()
	{
		if (!Singleton<AobPanelManager>.Instance.m_isInputEnabled)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (ButtonOwner == null)
			{
				if (bootyButton != null && bootyButton.gameObject.activeInHierarchy && !ModalPrompt.AreThereCurrentlyOpenModalPrompts())
				{
					UIButtonMessage buttonMessage = bootyButton.GetComponent<UIButtonMessage>();
					if (buttonMessage != null)
					{
						buttonMessage.SendMessage("OnClick");
					}
				}
				else
				{
					base.gameObject.SendMessage("OnClick");
				}
			}
			else if (ButtonOwner.CanPopOnBackButtonPress)
			{
				if (m_IsPanelPrompt)
				{
					ModalPrompt.OnBackButtonPressed();
					NGUITools.PlaySound(backPressedAudioClip, volume, pitch);
				}
				else if (Singleton<AobPanelManager>.Instance.CurrentPanel == ButtonOwner)
				{
					if (!ModalPrompt.AreThereCurrentlyOpenModalPrompts())
					{
						Singleton<AobPanelManager>.Instance.OnPanelBackButtonPressed(ButtonOwner);
						NGUITools.PlaySound(backPressedAudioClip, volume, pitch);
					}
				}
				else if (ButtonOwner is TopHeaderPanel)
				{
					// While the back button is showing, a header handler on an object whose name
					// starts with "Top Right" does nothing and leaves Escape to the back button's
					// handler.
					if (Singleton<AobPanelManager>.Instance.IsBackButtonActive && base.name.StartsWith("Top Right"))
					{
						return;
					}
					if (!ModalPrompt.AreThereCurrentlyOpenModalPrompts())
					{
						Singleton<AobPanelManager>.Instance.OnPanelBackButtonPressed(ButtonOwner);
						NGUITools.PlaySound(backPressedAudioClip, volume, pitch);
					}
				}
			}
		}
	}
}
