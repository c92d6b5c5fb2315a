/*
 * Holds references to the turn-end panel's two player displays and its menu, replay, surrender and
 * next-game buttons.
 */
using UnityEngine;

public class OnlineTurnEndPanel : MonoBehaviour
{
	public PlayerInfo[] Players = new PlayerInfo[2];

	public BootyButton MenuButton;

	public BootyButton ReplayButton;
    
    public BootyButton SurrenderButton;
    
	public NextGameButton NextGameButton;
}
