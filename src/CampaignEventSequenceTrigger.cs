/// <summary>
/// Condition that starts a scenario's event sequence at the start of an AI turn. Stored encoded
/// under its class name.
/// </summary>
public abstract class CampaignEventSequenceTrigger : IEncodable, IDecodable
{
	public abstract string Description { get; }

	public abstract bool IsTriggered(CampaignMatch campaignMatch);

	public bool IsVersioned(out int version)
	{
		version = 0;
		return false;
	}

	public abstract void Encode(NetworkEncoder encoder);

	public abstract void Decode(NetworkDecoder decoder);
}
