/*
 * Fills a grid with one button per entry of buttons, each bound to the same game header, then
 * shifts the grid left by half its span so the buttons center on the menu's origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameListDropMenu : MonoBehaviour
{
	[SerializeField] private UIGrid m_buttonGrid 			= null;
	[SerializeField] private GameListDropMenuButton m_buttonPrefab 	= null;
	
	public void Initialize(BackendGameHeader gameHeader, IEnumerable<GameListPanel.GameListButtonData> buttons)
	{
		foreach(GameListPanel.GameListButtonData button in buttons)
		{
			GameObject newButton = NGUITools.AddChild(m_buttonGrid.gameObject, m_buttonPrefab.gameObject);
			GameListDropMenuButton buttonComponent = newButton.GetComponent<GameListDropMenuButton>();
			// The zero-padded child count, such as "003 - Label", keeps names in creation order
			// when sorted as text.
			newButton.name = string.Format("{0:D3} - {1}", m_buttonGrid.transform.childCount, button.Label);
			buttonComponent.Initialize(gameHeader, button);
		}
		m_buttonGrid.Reposition();
		// Example: 3 buttons with cellWidth 100 shift left by (3 - 1) * 100 * 0.5 = 100.
		m_buttonGrid.transform.localPosition = Vector3.left * ((m_buttonGrid.transform.childCount - 1) * m_buttonGrid.cellWidth * 0.5f);

	}
}
