/*
 * Shows one drop-menu option's label and sprite and, when clicked, calls that option's callback
 * with the game header stored by Initialize.
 */
using System;
using UnityEngine;

public class GameListDropMenuButton : MonoBehaviour
{
	[SerializeField] private UILabel m_label 				= null;
	[SerializeField] private UISprite m_sprite 				= null;
	
	private BackendGameHeader m_gameHeader;
	private Action<BackendGameHeader> m_onClicked;
	
	public void Initialize(BackendGameHeader gameheader, GameListPanel.GameListButtonData buttonData)
	{
		m_label.text = buttonData.Label;
		m_sprite.spriteName = buttonData.SpriteName;
		m_gameHeader	    = gameheader;
		m_onClicked         = buttonData.OnClicked;
	}
	
	/// <summary>
	/// Does nothing if the option has no callback or Initialize has not run.
	/// </summary>
	private void OnClick()
	{
		if(null != m_onClicked)
		{
			m_onClicked(m_gameHeader);
		}
	}
}
