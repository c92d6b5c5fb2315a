/*
 * Campaign event-sequence trigger that fires once the human team's victory points reach a stored
 * threshold. The threshold is written and read under the key "VictoryPoints".
 */
using UnityEngine;

public class CampaignEventSequenceTrigger_VictoryPoints : CampaignEventSequenceTrigger 
{
	private int m_victoryPoints;

	public CampaignEventSequenceTrigger_VictoryPoints()
		: base()
	{}
	
	public static string GetDescription()
	{
		return "Victory Points";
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
		// Uses >= rather than equality, so once the threshold is reached the trigger stays true on
		// every later check. A threshold of 0 holds whenever the points are not negative.
		return campaignMatch.HumanPlayer.VictoryPoints >= m_victoryPoints;
	}

	#region IEncodable
	public override void Encode(NetworkEncoder encoder)
	{
		encoder.Write("VictoryPoints", m_victoryPoints);
	}
	#endregion
	#region IDecodable
	public override void Decode(NetworkDecoder decoder)
	{
		m_victoryPoints = decoder.ReadInt("VictoryPoints");
	}
	#endregion
}
