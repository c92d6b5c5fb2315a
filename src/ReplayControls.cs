/*
 * Exposes the replay panel's turn-navigation, pause and fast-forward buttons, plus the pause
 * label, the highlight and the button backgrounds, for other code to update.
 */
using UnityEngine;

public class ReplayControls : Panel
{
	public UISprite PauseButtonBackground;

	public UILabel PauseButtonLabel;

	public GameObject PlayButtonHighlight;

	public UISprite FastForwardButtonBackground;

	public InGameUIWidget RestartButton;

	public InGameUIWidget BackATurnButton;

	public InGameUIWidget PauseButton;

	public InGameUIWidget FastForwardButton;

	public InGameUIWidget ForwardATurnButton;

	public InGameUIWidget SkipToEndButton;
}
