/*
 * Drives a single button through three states set from outside by SetButtonState, which stores the
 * state for OnClick and restyles the wrapped BootyButton, spinner and badge to match. OnClick then
 * launches the next game or returns to the frontend, and does nothing while checking.
 */
using UnityEngine;

public class NextGameButton : MonoBehaviour
{
	[SerializeField]
	private BootyButton m_bootyButton;

	[SerializeField]
	private GameObject m_badge;

	[SerializeField]
	private UILabel m_badgeLabel;

	[SerializeField]
	private GameObject m_whirligig;

	/// <summary>
	/// Starts as NewGame, so a click before any SetButtonState loads the frontend.
	/// </summary>
	private NextGameButtonState m_state = NextGameButtonState.NewGame;

	private const string NextGameText = "button_label_NextGame";

	private const string NewGameText = "button_label_NewGame";

	private const string CheckingText = "button_label_Checking";

	private const string RematchText = "button_label_Rematch";

	public void SetButtonState(NextGameButtonState state)
	{
		m_state = state;
		bool clickable = m_state == NextGameButtonState.NewGame || m_state == NextGameButtonState.NextGame;
		m_bootyButton.Highlighted = clickable;
		m_bootyButton.Activated = clickable;
		m_bootyButton.SetPrimarySpriteName((m_state == NextGameButtonState.NewGame) ? "Button_NewGame" : "Button_Next");
		// NewGame shows the rematch label in pass-and-play mode and the new-game label otherwise;
		// the other two states each map to their own label.
		m_bootyButton.SetPrimaryLabel((m_state == NextGameButtonState.NewGame) ? ((Singleton<GameManager>.Instance.Mode.GetGameMode() != GameModeEnum.PassAndPlay) ? NewGameText : RematchText) : ((state == NextGameButtonState.NextGame) ? NextGameText : CheckingText));
		m_whirligig.gameObject.SetActive(m_state == NextGameButtonState.Checking);
		m_badge.gameObject.SetActive(m_state == NextGameButtonState.NextGame);
		// Refreshed in every state, although the badge is visible only in NextGame.
		m_badgeLabel.text = GameSession.NumActiveGamesAvailable().ToString();
	}

	public void OnClick()
	{
		switch (m_state)
		{
		case NextGameButtonState.NextGame:
			NextGame.LaunchNextGame();
			break;
		case NextGameButtonState.NewGame:
			// Pass-and-play opens the frontend on the PassAndReplay panel; every other mode opens
			// it with no panel.
			SceneLoader.LoadFrontend((Singleton<GameManager>.Instance.Mode.GetGameMode() != GameModeEnum.PassAndPlay) ? Frontend.PanelTypes.None : Frontend.PanelTypes.PassAndReplay);
			break;
		}
	}

	public enum NextGameButtonState
	{
		NextGame,
		NewGame,
		Checking
	}
}
