/*
 * Campaign event-sequence trigger that fires only on the AI turn whose count equals a stored
 * number. The number is written and read under the key "TurnNumber".
 */
using UnityEngine;

public class CampaignEventSequenceTrigger_TurnNumber : CampaignEventSequenceTrigger 
{
	private int m_turnNumber = 0;

	public CampaignEventSequenceTrigger_TurnNumber()
		: base()
	{}
	
	public static string GetDescription()
	{
		return "Turn Number";
	}
	
	public override string Description
	{
		get
		{
			return GetDescription();
		}
	}
	
	public override bool IsTriggered(CampaignMatch campaignMatch)
	{
		// Exact equality: AITurnNumber counts recorded turns for player index 1, so a stored 2
		// fires only while exactly two such turns exist.
		return campaignMatch.AITurnNumber == m_turnNumber;
	}

	#region IEncodable
	public override void Encode(NetworkEncoder encoder)
	{
		encoder.Write("TurnNumber", m_turnNumber);
	}
	#endregion
	#region IDecodable
	public override void Decode(NetworkDecoder decoder)
	{
		m_turnNumber = decoder.ReadInt("TurnNumber");
	}
	#endregion
}
