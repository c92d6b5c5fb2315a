/*
 * Options menu panel. Start shows the cosmetic app version in a label. Each handler either pushes
 * another settings, profile or help panel flow, or opens the forum or credits page in the external
 * browser through Application.OpenURL.
 */
using UnityEngine;

public class OptionsPanel : Panel
{
    [SerializeField]
    private UILabel m_versionNumber;

	public OptionsPanel()
    {}

	private void Start()
	{
		// The version is read once, when Start runs, so the label does not change while the panel
		// is open.
		m_versionNumber.text = OnlineDefines.AppVersion.GetCosmeticVersion();
	}

	private void OnSettingsPressed()
	{
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.GameSettings);
	}

    private void OnProfilePressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.ProfileSettings);
    }

    private void OnHelpPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help);
    }

	private void OnForumsPressed()
	{
		Application.OpenURL(OnlineDefines.UriAoBForum);
	}

	private void OnCreditsPressed()
	{
		Application.OpenURL(OnlineDefines.UriCreditsPage);
	}
}
