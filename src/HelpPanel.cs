/*
 * Help menu panel. Most buttons push a help sub-panel through the panel manager or open an
 * external page. Game Basics shows the tutorial overlay prompt, and Tutorial asks for confirmation
 * before loading the tutorial scene. The only shared state the handlers touch is the player
 * settings and the Frontend panel-to-load value.
 */
using UnityEngine;

public class HelpPanel : Panel
{
    public void OnGameBasicsPressed()
    {
        // Pressing Game Basics marks the tutorial as finished and saves the settings before the
        // overlays are shown.
        PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.FinishedTutorial, true);
        PlayerGameSettingsManager.Instance.Save();

        TutorialOverlays guide = UI.CreatePromptAndShow(Singleton<AobPanelManager>.Instance.PanelPrefabs.TutorialOverlays) as TutorialOverlays;
        guide.Initialize();
    }

    public void OnHowToPlayPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help_HowToPlay);
    }

    public void OnCardLegendPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help_CardLegend);
    }

    public void OnLeagueHelpPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help_LeagueHelp);
    }

    public void OnCreditsPressed()
    {
        Application.OpenURL(OnlineDefines.UriCreditsPage);
    }

    public void OnTutorialPressed()
    {
        UI.AlertConfirmCancel(
            "Avast!",
            "Are you sure you want to play the tutorial?",
            "Play Tutorial",
            "Cancel",
            delegate(bool choice)
            {
                if(choice)
                {
                    // Records which panel Frontend should load, and is set before the tutorial
                    // scene load starts.
                    Frontend.PanelToLoad = Frontend.PanelTypes.HelpPanel;
                    SceneLoader.LoadTutorial();
                }
            });
    }

    public void OnForumsPressed()
    {
        Application.OpenURL(OnlineDefines.UriAoBForum);
    }
}
