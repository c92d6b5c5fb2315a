/*
 * While the UIInput on this object is selected, shows an empty non-modal prompt loaded from
 * Resources, and closes it when the selection ends; each change is found by comparing with the
 * previous frame's selection state.
 */
using UnityEngine;

public class BlockWithModalWhenInputInUse : MonoBehaviour
{
	private UIInput m_input;

	private Prompt m_prompt;

	private bool m_wasSelected;

	private void Start()
	{
		m_input = GetComponent<UIInput>();
	}

	private void LateUpdate()
	{
		if (!(m_input != null))
		{
			return;
		}
		if (!m_wasSelected && m_input.selected)
		{
			GameObject obj = Resources.Load("UI/EmptyNonModalPrompt") as GameObject;
			m_prompt = UI.CreatePrompt(obj.GetComponent<Prompt>());
			m_prompt.Show();
		}
		else if (m_wasSelected && !m_input.selected && m_prompt != null)
		{
			m_prompt.Close();
			m_prompt = null;
		}
		m_wasSelected = m_input.selected;
	}
}
