/*
 * Modal prompt with three choices; each button handler closes the prompt before calling the
 * callback that Initialize stored, and the close button only closes.
 */
using UnityEngine;

public class DeckConfigOptionsPrompt : ModalPrompt
{
	[SerializeField]
	private UILabel m_LetMeLabel;

	public void Initialize(System.Action onStartFromScratch, System.Action onUndoChanges, System.Action onLetMe, string LetMeText)
	{
		m_onStartFromScratchPressed = onStartFromScratch;
		m_onUndoChangesPressed = onUndoChanges;
		m_onLetMePressed = onLetMe;

		// With an AssetLocalizer attached, LetMeText is used as its localization key instead of as
		// the label's text.
		AssetLocalizer letMeLoc = m_LetMeLabel.GetComponent<AssetLocalizer>();
		if (letMeLoc != null)
		{
			letMeLoc.key = LetMeText;
		}
		else
		{
			m_LetMeLabel.text = LetMeText;
		}
	}

	private void OnStartFromScratchPressed()
	{
		Close();
		m_onStartFromScratchPressed();
	}

	private void OnUndoChangesPressed()
	{
		Close();
		m_onUndoChangesPressed();
	}

	private void OnLetMePressed()
	{
		Close();
		m_onLetMePressed();
	}

	private void OnClosePressed()
	{
		Close();
	}

	System.Action m_onStartFromScratchPressed;
	System.Action m_onUndoChangesPressed;
	System.Action m_onLetMePressed;
}
