/*
 * Exposes a turn intro panel's close, replay and player widgets.
 */
using UnityEngine;

public class TurnIntroPanel : MonoBehaviour
{
	public InGameUIWidget CloseButton;
	public InGameUIWidget ReplayButton;
	public PlayerInfo[] Players = new PlayerInfo[2];
}
