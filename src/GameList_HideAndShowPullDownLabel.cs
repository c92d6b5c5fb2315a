/*
 * Shows or hides the pull-down hint's label and sprite together; GameListPanel calls ShowLabel
 * when its flow is popped.
 */
using UnityEngine;

public class GameList_HideAndShowPullDownLabel : MonoBehaviour
{
	[SerializeField]
	private UILabel m_pullDownLabel;
	
	[SerializeField]
	private UISprite m_pullDownSprite;
	
	public void ShowLabel()
	{
		m_pullDownLabel.enabled = true;
		m_pullDownSprite.enabled = true;
	}
	
	public void HideLabel()
	{
		m_pullDownLabel.enabled = false;
		m_pullDownSprite.enabled = false;
	}
}
