using UnityEngine;

/// <summary>
/// One scripted step of a campaign event sequence. Stored encoded under its class name and run in
/// list order by the campaign event state: Init, then Start (or SkipEvent), then Update until
/// Complete.
/// </summary>
public abstract class CampaignEvent : IEncodable, IDecodable
{
	protected CampaignEventState m_gameState;

	public abstract string Description { get; }

	public bool Complete { get; set; }

	/// <summary>
	/// Whether the event may be passed over when its scenario is reloaded.
	/// </summary>
	public bool Skip { get; set; }

	public void Init(CampaignEventState gameState)
	{
		m_gameState = gameState;
	}

	public abstract void Start();

	public abstract void Update();

	public virtual void SkipEvent()
	{
		Complete = true;
	}

	/// <summary>
	/// Reads a bool that older data may lack, giving defaultValue when the key is absent.
	/// </summary>
	protected bool SetBoolPropertyValue(string key, NetworkDecoder decoder, bool defaultValue)
	{
		return decoder.Read(key) != null ? decoder.ReadBool(key) : defaultValue;
	}

	public bool IsVersioned(out int version)
	{
		version = 0;
		return false;
	}

	public abstract void Encode(NetworkEncoder encoder);

	public abstract void Decode(NetworkDecoder decoder);
}
