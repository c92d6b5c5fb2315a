using System;
using UnityEngine;

/// <summary>
/// This component describes the map to one unique campaign scenario.
/// </summary>
public class CampaignMap : MonoBehaviour
{
    public CampaignMapPoint[] MapPoints = new CampaignMapPoint[0];

    public string LongDescription = "Long Description";
    public string ShortDescription = "Short Description";
    public int Difficulty = 1;

    /// <summary>
    /// Called with null when the map background is clicked.
    /// </summary>
    Action<CampaignScenario> m_onDeselect;

    public CampaignMap()
    {
    }

    /// <summary>
    /// Initialize this CampaignMap
    /// </summary>
    public void Initialize(Action<CampaignScenario> onDeselect)
    {
        // We don't want the map to overlap other UI elements, so just attach a giant
        // collider to it to cointercept click events.
        BoxCollider collider = base.gameObject.AddComponent<BoxCollider>();
        // A 4000 by 4000 collider covers the map so clicks anywhere on it reach OnClickCallback
        // instead of UI beneath.
        collider.size = new Vector3(4000.0f, 4000.0f, 1.0f);

        m_onDeselect = onDeselect;

        UIButtonMessage message = base.gameObject.AddComponent<UIButtonMessage>();
        message.target = base.gameObject;
        message.functionName = "OnClickCallback";
        message.trigger = UIButtonMessage.Trigger.OnClick;
    }

    /// <summary>
    /// This function is called when the user clicks the campaign map.
    /// </summary>
    public void OnClickCallback()
    {
        // Passing null deselects the current scenario.
        if (null != m_onDeselect)
        {
            m_onDeselect(null);
        }
    }
}
