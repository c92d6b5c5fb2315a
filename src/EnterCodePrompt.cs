/*
 * A modal prompt for entering a code. The text is read from the label when OK is clicked, not when
 * Initialize runs, so any edits made after opening are passed to the callback.
 */
using System;
using UnityEngine;

public class EnterCodePrompt : ModalPrompt
{
    [SerializeField]
    private UILabel m_codeField;
    [SerializeField]
    private UIInput m_input;


    [SerializeField]
    private BootyButton m_okButton;
	public void Initialize(int maxCharacters, string lastCode, System.Action<string> onOKCallback)
	{
        m_input.maxChars = maxCharacters;
        m_codeField.text = lastCode;

		m_okButton.RegisterCallback(delegate() 
        {
            onOKCallback(m_codeField.text);
        });
	}
}
