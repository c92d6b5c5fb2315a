/// <summary>
/// A modal prompt whose close handler disables its own panel before closing.
/// </summary>
public class SplashPrompt : ModalPrompt
{
	private void OnClosePressed()
	{
		SetPanelEnabled(false, this);
		Close();
	}
}
