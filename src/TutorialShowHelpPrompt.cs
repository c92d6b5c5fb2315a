/*
 * Shows a help prompt for the step's message code and completes at once. The prompt is hidden only
 * when the linked action completes, so leaving that link empty logs an error.
 */
using UnityEngine;

public class TutorialShowHelpPrompt : TutorialMessageAction
{
    [SerializeField] private TutorialAction m_actionToDismissAfter;
	
    public override void OnInitializationComplete()
    {
        Singleton<UIManager>.Instance.HelpPrompt.ShowMessage(m_messageCode, null);

	    if (m_actionToDismissAfter != null)
	    {
	        m_actionToDismissAfter.RegisterActionOnCompletion(() => Singleton<UIManager>.Instance.HelpPrompt.Hide());
	    }
	    else
	    {
	        Debug.LogError(string.Format("{0}: showing Help Prompt without setting up a valid dismiss action!!!", gameObject.name));
	    }
	    Complete = true;
    }
}
