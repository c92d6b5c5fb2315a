using UnityEngine;

/// <summary>
/// In-game menu prompt; the turn that opens it sets up what each of its buttons does.
/// </summary>
public class MenuPanel : ModalPrompt
{
	public BootyButton ExitButton;
	public BootyButton HelpButton;
	public BootyButton ReplayButton;
	public BootyButton SurrenderButton;
}
