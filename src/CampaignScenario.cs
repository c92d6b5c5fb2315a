/*
 * A ScriptableObject asset that holds one campaign scenario: its texts, tile edits, event
 * sequences and the two player setups. The header and the objective are stored in serialized
 * fields as encoded strings, with the objective's type name stored beside it. Load decodes them
 * into the runtime Header and Objective properties and then loads each event sequence. Save
 * encodes them back in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampaignScenario : ScriptableObject
{
	/// <summary>
	/// Used for star maximums, so one scenario contributes at most 3 stars to a total.
	/// </summary>
	public const int MaxStarsPerScenario = 3;

	[SerializeField]
	[HideInInspector]
	private string m_encodedHeader;

	[HideInInspector]
	[SerializeField]
	private string m_encodedObjective;

	[HideInInspector]
	[SerializeField]
	private string m_objectiveType;

	/// <summary>
	/// Private and not marked SerializeField, so it is runtime state only. OnClickPoint resets it
	/// when a scenario is picked.
	/// </summary>
	private bool m_reloaded;

	[HideInInspector]
	public string Title;

	[HideInInspector]
	public string TitleShort;

	[HideInInspector]
	public string Description;

	[HideInInspector]
	public string ObjectiveDescription;

	[HideInInspector]
	public string ObjectiveDescriptionShort;

	[HideInInspector]
	public bool HideUnusedSceneObjects = true;

	[HideInInspector]
	public string DifficultyDescription;

	[HideInInspector]
	public List<CampaignTileEdit> CampaignTileEdits = new List<CampaignTileEdit>();

	[HideInInspector]
	public List<CampaignEventSequence> EventSequences = new List<CampaignEventSequence>();

	[HideInInspector]
	public CampaignEventSequence InitialEventSequence = new CampaignEventSequence();

	[HideInInspector]
	public CampaignEventSequence VictoryEventSequence = new CampaignEventSequence();

	[HideInInspector]
	public CampaignEventSequence DefeatEventSequence = new CampaignEventSequence();

	/// <summary>
	/// Index 0 is the human player's setup, which the menu code uses for deck and custom-deck
	/// checks.
	/// </summary>
	[HideInInspector]
	public CampaignScenarioPlayerDefinition[] PlayerDefinitions = new CampaignScenarioPlayerDefinition[2]
	{
		new CampaignScenarioPlayerDefinition(),
		new CampaignScenarioPlayerDefinition()
	};

	public BackendGameHeader Header { get; set; }

	public ScenarioObjective Objective { get; set; }

	public bool IsReloaded
	{
		get
		{
			return m_reloaded;
		}
		set
		{
			m_reloaded = value;
		}
	}

	/// <summary>
	/// Loadable types are refreshed first so the decoders can resolve them. The objective is
	/// decoded only when both its encoded text and its type name are present. An exception is
	/// logged rather than thrown, which can leave the scenario partly loaded.
	/// </summary>
	public void Load()
	{
		try
		{
			CampaignUtils.RefreshLoadableTypes();
			if (!string.IsNullOrEmpty(m_encodedHeader))
			{
				Header = Util.Decode<BackendGameHeader>(m_encodedHeader);
			}
			if (!string.IsNullOrEmpty(m_encodedObjective) && !string.IsNullOrEmpty(m_objectiveType))
			{
				Objective = CampaignUtils.Decode<ScenarioObjective>(m_encodedObjective, m_objectiveType);
			}
			InitialEventSequence.Load();
			foreach (CampaignEventSequence eventSequence in EventSequences)
			{
				eventSequence.Load();
			}
			VictoryEventSequence.Load();
			DefeatEventSequence.Load();
		}
		catch (Exception ex)
		{
			if (ex != null)
			{
				Debug.LogError(ex.Message + "\n" + ex.StackTrace);
			}
		}
	}

	/// <summary>
	/// When Objective is null, the previously encoded objective fields are left as they were.
	/// </summary>
	public void Save()
	{
		try
		{
			CampaignUtils.RefreshLoadableTypes();
			m_encodedHeader = Util.Encode(Header);
			if (Objective != null)
			{
				CampaignUtils.Encode(Objective, out m_encodedObjective, out m_objectiveType);
			}
			InitialEventSequence.Save();
			foreach (CampaignEventSequence eventSequence in EventSequences)
			{
				eventSequence.Save();
			}
			VictoryEventSequence.Save();
			DefeatEventSequence.Save();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message + "\n" + ex.StackTrace);
		}
	}

	/// <summary>
	/// True only when player 0 exists and does not use predefined cards. A null or empty array
	/// gives false.
	/// </summary>
	public bool IsCustomDeckScenario()
	{
		if (PlayerDefinitions != null && PlayerDefinitions.Length > 0 && PlayerDefinitions[0] != null)
		{
			return !PlayerDefinitions[0].UseDefinedCards;
		}
		return false;
	}
}
