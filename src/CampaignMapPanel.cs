/*
 * Holds the next button and scenario labels for the campaign map screen, and instantiates a map
 * prefab as a child of this panel, returning its CampaignMap component.
 */
using UnityEngine;

public class CampaignMapPanel : Panel
{
    public BootyButton OnNext;
    public UILabel CampaignScenarioNameLabel;
    public UILabel CampaignScenarioObjectiveLabel;

    public CampaignMapPanel()
    {
    }

    public CampaignMap Initialize(CampaignMap campaignMapPrefab)
    {
        return NGUITools.AddChild(base.gameObject, campaignMapPrefab.gameObject).GetComponent<CampaignMap>();
    }
}
