using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CampaignTutorialTests
{
    /// <summary>
    /// A new profile's Single Player starts the tutorial; its steps take the player through a ship
    /// moved and a card played to the end turn, and its last button goes back to port, where the
    /// campaign it was started for opens with its next scenario locked.
    /// </summary>
    [Fact]
    public void TutorialRunsItsStepsToTheEndAndReturnsToTheCampaign()
    {
        Play.Boot("tutorial", entered: false);
        Play.Click("SinglePlayer");
        Assert.True(Play.Until(() => Play.Match != null && Play.Match.Mode is TutorialMode && UI.GetSplashScreen() == null));
        Assert.True(PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.EnteredTutorial));
        Play.Click("TapToContinue(Clone)");
        Play.Run("tap 1 2", "tap 3 2", "wait 2", "tap 1 3", "wait 2");
        Assert.Contains("team 0 ships: D1Ship_Sloop at (3,2) health 2/2, D1Ship_Cutter at (2,3) health 3/3, D1Ship_ManOWar at (1,4) health 5/5, D1Ship_Sloop at (1,3)", Play.Run("screen"));
        // The card played is put away.
        Assert.DoesNotContain(Object.FindObjectsOfType(typeof(Card)), card => ((Card)card).transform.parent == Singleton<UIManager>.Instance.CardReplay.transform);
        Play.Click("SubmitTurn", "Back to port");
        Assert.True(Play.Until(() => Singleton<AobPanelManager>.Instance != null && Singleton<AobPanelManager>.Instance.NumPanelsOnStack > 1));
        Assert.Equal("Frontend", Application.loadedLevelName);
        Assert.True(Play.Until(() => Singleton<AobPanelManager>.Instance.CurrentPanel is CampaignMapPanel));
        Assert.Equal("collider switched off at Point2/BiggsMapPoint(Clone)", Play.Run("click Point2/BiggsMapPoint(Clone)"));
    }

    /// <summary>
    /// Single Player: a captain, the first scenario of the campaign map and the deck; then turns against the AI
    /// with a ship card played and the ship moved and firing until the enemy is sunk; the victory screen keeps
    /// the stars (which open the next scenario), retries the scenario, and its menu returns to the map.
    /// </summary>
    [Fact]
    public void CampaignScenarioIsWonAgainstTheAIWithItsStarsKeptAndTheNextScenarioUnlocked()
    {
        Play.Boot("campaign");
        UnityEngine.Random.seed = 5;
        foreach (string button in new[] { "SinglePlayer", "Avatars_Select(Clone)/Next", "Campaign_MapPanel(Clone)/Next", "Cards_Config(Clone)/Next", "Cards_Config(Clone)/Next" })
        {
            Play.Click(button);
            Play.Run("wait 1");
        }
        Play.AwaitTurn();
        var match = (CampaignMatch)Play.Match.Mode;
        Play.Run("click " + Play.ShipCard(), "tap 1 3", "wait 2");
        Assert.Single(match.HumanPlayer.Ships);
        while (!match.GameIsFinished)
        {
            Play.Click("SubmitTurn", "Confirm");
            Assert.True(Play.Until(() => match.GameIsFinished || match.CurrentGameState is CampaignHumanTurn && !match.CurrentGameState.PerformingActions()));
            Play.Fight(match.HumanPlayer, match.AIPlayer);
        }
        Assert.True(Play.Until(() => Singleton<AobPanelManager>.Instance.CurrentPanel is CampaignVictoryScreen));
        Assert.Same(match.HumanPlayer, match.Victor);
        AvatarDefinition biggs = match.HumanPlayer.Avatar;
        var profile = (PlayerProfile)typeof(GameSession).GetProperty("Profile", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.True(profile.Backend.GetSinglePlayerStarsForScenario(biggs, biggs.SinglePlayerScenarioFiles[0]) > 0);
        Play.Click("Buttons/Retry");
        Assert.True(Play.Until(() => Play.Match != null && Play.Match.Mode is CampaignMatch && Play.Match.Mode != match));
        Play.AwaitTurn();
        Assert.True(((CampaignMatch)Play.Match.Mode).IsScenarioReloaded);
        Play.Click("MenuButton(Clone)", "MenuPanel(Clone)/Replay", "Confirm");
        Assert.True(Play.Until(() => Singleton<AobPanelManager>.Instance.CurrentPanel is CampaignMapPanel));
    }

    /// <summary>
    /// A scenario's event sequence is kept as encoded strings: Save then Load gives fresh, unplayed
    /// events of the same types and values, and its trigger.
    /// </summary>
    [Fact]
    public void EventSequenceSurvivesSaveAndLoad()
    {
        var sequence = new CampaignEventSequence();
        sequence.Events.Add(new CampaignSpeechEvent { Message = "campaign_intro", PlayerIndex = 1, Skip = false });
        sequence.Events.Add(new CampaignShowObjectiveEvent { Skip = true });
        sequence.CampaignTrigger = new CampaignEventSequenceTrigger_TurnNumber();
        CampaignUtils.RefreshLoadableTypes();
        sequence.Save();
        sequence.Events[0].Complete = true;
        sequence.Complete = true;

        sequence.Load();

        Assert.False(sequence.Complete);
        var speech = Assert.IsType<CampaignSpeechEvent>(sequence.Events[0]);
        Assert.Equal("campaign_intro", speech.Message);
        Assert.Equal(1, speech.PlayerIndex);
        Assert.False(speech.Skip);
        Assert.False(speech.Complete);
        Assert.True(Assert.IsType<CampaignShowObjectiveEvent>(sequence.Events[1]).Skip);
        Assert.IsType<CampaignEventSequenceTrigger_TurnNumber>(sequence.CampaignTrigger);
    }
}
