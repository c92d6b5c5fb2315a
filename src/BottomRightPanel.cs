/*
 * Gives access to the submit button and the timer holder; initTimerLabel turns on the first sprite
 * and label found under the holder and returns that label.
 */
using UnityEngine;

public class BottomRightPanel : Panel
{
	[SerializeField] private InGameUIWidget m_submitButton = null;
	[SerializeField] private GameObject timerLabelHolder;

	public InGameUIWidget SubmitButton
	{
		get { return m_submitButton; }
	}

	public UILabel initTimerLabel()
	{
		timerLabelHolder.GetComponentInChildren<UISprite>().enabled = true;
		timerLabelHolder.GetComponentInChildren<UILabel>().enabled = true;
		return timerLabelHolder.GetComponentInChildren<UILabel>();
	}

	public GameObject getTimerHolder()
	{
		return timerLabelHolder;
	}
}
