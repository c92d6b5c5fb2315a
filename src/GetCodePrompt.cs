/*
 * Modal prompt whose label shows the code string passed to Initialize.
 */
using UnityEngine;

public class GetCodePrompt : ModalPrompt
{
    [SerializeField] private UILabel m_codeLabel;

    public void Initialize(string code)
    {
        m_codeLabel.text = code;
    }
}
