using UnityEngine;
using Xunit;

public class CampaignTutorialTests
{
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

    /// <summary>
    /// The tutorial runs the actions under its manager depth first, children in name order; plain
    /// steps only group them.
    /// </summary>
    [Fact]
    public void TutorialStepsRunDepthFirstInNameOrder()
    {
        var root = new GameObject("Tutorial");
        var manager = root.AddComponent<TutorialManager>();
        var group = new GameObject("01 Intro");
        group.AddComponent<TutorialStep>();
        group.transform.parent = root.transform;
        var late = new GameObject("02 Undo");
        var undo = late.AddComponent<TutorialUndo>();
        late.transform.parent = root.transform;
        var early = new GameObject("01 Submit");
        var submit = early.AddComponent<TutorialSubmitTurn>();
        early.transform.parent = group.transform;

        Assert.Equal(new TutorialAction[] { submit, undo }, manager.GetAllSteps());
    }
}
