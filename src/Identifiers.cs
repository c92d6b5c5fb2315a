using System;
using System.Runtime.Serialization;

// The typed identifiers: each keeps its ID string in AlphanumericIdentifier, so equality, hashing,
// ToString and serialisation come from there and ids of different kinds are not mixed up by the
// compiler.

[Serializable]
public class AccountId : AlphanumericIdentifier
{
	/// <summary>
	/// The empty account, held while no player is signed in.
	/// </summary>
	public static readonly AccountId Default = new AccountId(string.Empty);

	public AccountId(string id) : base(id) { }
	protected AccountId(SerializationInfo info, StreamingContext context) : base(info, context) { }
}

[Serializable]
public class ItemId : AlphanumericIdentifier
{
	public ItemId(string id) : base(id) { }
	/// <summary>
	/// Currencies are inventory items named after the enum value, e.g. "gold".
	/// </summary>
	public ItemId(VirtualCurrency currency) : base(currency.ToString()) { }
	protected ItemId(SerializationInfo info, StreamingContext context) : base(info, context) { }
}

[Serializable]
public class SessionId : AlphanumericIdentifier
{
	public SessionId(string id) : base(id) { }
}

[Serializable]
public class ProductId : AlphanumericIdentifier
{
	public ProductId(string id) : base(id) { }
}

[Serializable]
public class GameId : AlphanumericIdentifier
{
	public GameId(string id) : base(id) { }
}

[Serializable]
public class DeviceId : AlphanumericIdentifier
{
	public DeviceId(string id) : base(id) { }
}

[Serializable]
public class CostId : AlphanumericIdentifier
{
	public CostId(string id) : base(id) { }
}

[Serializable]
public class LadderRequestId : AlphanumericIdentifier
{
	public LadderRequestId(string id) : base(id) { }
}

[Serializable]
public class ChallengeRequestId : AlphanumericIdentifier
{
	public ChallengeRequestId(string id) : base(id) { }
}

[Serializable]
public class FacebookAppId : AlphanumericIdentifier
{
	public FacebookAppId(string id) : base(id) { }
}

[Serializable]
public class FacebookAppSecret : AlphanumericIdentifier
{
	public FacebookAppSecret(string id) : base(id) { }
}
