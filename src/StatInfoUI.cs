/*
 * Holds an icon sprite and a row of pip sprites for one stat display.
 */
using UnityEngine;

public class StatInfoUI : MonoBehaviour
{
	public UISprite m_icon;

	public UISprite[] m_pips;
}
