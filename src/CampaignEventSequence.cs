using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ordered campaign events with an optional trigger. Like the scenario's header and objective, the
/// events and trigger are stored as encoded strings with their type names, rebuilt by Load and Save.
/// </summary>
[Serializable]
public class CampaignEventSequence
{
	/// <summary>
	/// Action points the player has once the sequence ends.
	/// </summary>
	public int LeftoverActionPoints = 6;

	[SerializeField]
	[HideInInspector]
	private List<string> m_encodedEvents = new List<string>();

	[SerializeField]
	[HideInInspector]
	private List<string> m_eventTypes = new List<string>();

	[SerializeField]
	[HideInInspector]
	private string m_encodedTrigger;

	[SerializeField]
	[HideInInspector]
	private string m_triggerType;

	[NonSerialized]
	public List<CampaignEvent> Events = new List<CampaignEvent>();

	public CampaignEventSequenceTrigger CampaignTrigger { get; set; }

	public bool Complete { get; set; }

	/// <summary>
	/// Rebuilds fresh events and trigger, so a reloaded scenario plays its sequences again.
	/// </summary>
	public void Load()
	{
		Complete = false;
		Events = new List<CampaignEvent>();
		for (int i = 0; i < m_encodedEvents.Count; i++)
		{
			Events.Add(CampaignUtils.Decode<CampaignEvent>(m_encodedEvents[i], m_eventTypes[i]));
		}
		CampaignTrigger = null;
		if (!string.IsNullOrEmpty(m_encodedTrigger) && !string.IsNullOrEmpty(m_triggerType))
		{
			CampaignTrigger = CampaignUtils.Decode<CampaignEventSequenceTrigger>(m_encodedTrigger, m_triggerType);
		}
	}

	public void Save()
	{
		m_encodedEvents.Clear();
		m_eventTypes.Clear();
		foreach (CampaignEvent campaignEvent in Events)
		{
			string encodedEvent, type;
			CampaignUtils.Encode(campaignEvent, out encodedEvent, out type);
			m_encodedEvents.Add(encodedEvent);
			m_eventTypes.Add(type);
		}
		m_encodedTrigger = null;
		m_triggerType = null;
		if (CampaignTrigger != null)
		{
			CampaignUtils.Encode(CampaignTrigger, out m_encodedTrigger, out m_triggerType);
		}
	}
}
