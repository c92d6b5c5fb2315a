/*
 * Serializable settings for one side of a campaign scenario: its card setup, action points per
 * turn and victory point rules.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CampaignScenarioPlayerDefinition
{
	public bool UseDefinedCards;

	/// <summary>
	/// NonSerialized, so this is filled at runtime, for example just before a custom-deck scenario
	/// launches.
	/// </summary>
	[NonSerialized]
	public DeckConfig m_deckConfig;

	public List<string> Cards = new List<string>();

	public int ActionPointsPerTurn = 6;

	public int InitialVictoryPoints;

	public bool CanAcquireVictoryPoints = true;

	public bool HidePlayerAvatar;
}
