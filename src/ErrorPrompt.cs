using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Developer prompt listing the assertion failures DebugEx reports; errors raised while it is open
/// are added to it, and the list is cleared when it closes.
/// </summary>
public class ErrorPrompt : ModalPrompt
{
	[SerializeField]
	private UILabel m_errorsLabel;

	private static ErrorPrompt s_openPrompt;
	private static readonly List<string> s_errors = new List<string>();

	public static void AddError(string error)
	{
		s_errors.Add(error);
		if (s_openPrompt == null)
		{
			GameObject prefab = Resources.Load("UI/ErrorPrompt") as GameObject;
			s_openPrompt = UI.CreatePromptAndShow(prefab.GetComponent<Prompt>()) as ErrorPrompt;
			s_openPrompt.AddCloseAction(s_errors.Clear);
		}
		s_openPrompt.m_errorsLabel.text = string.Join("\n", s_errors.ToArray());
	}
}
