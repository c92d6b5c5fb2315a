/// <summary>
/// Wraps a server response listing one ladder request id and the players in it, keyed by account,
/// decoded under response version 2 when the call succeeded. The parameterless constructor passes
/// null text and Unknown so nothing is decoded. Valid needs valid players and a non-empty request
/// id. GetOpponent returns the first player whose account differs from GameSession.LocalAccountId
/// in key order; GetLocalPlayer looks up that account and returns null when absent.
/// </summary>
public class BackendLadderListElement : BackendResponse , IValidatable , IDecodable /* => IVersioned */ 
{
	public LadderRequestId RequestId = null;

	public BackendPlayers Players = null;
	
	public BackendLadderListElement()
		: this(null, BackendError.Unknown)
	{
	}

	public BackendLadderListElement(string responseText, BackendError error)
        : base(responseText, error, 2)
	{
		if (Success && Payload != null)
		{
			JsonDecoder decoder = new JsonDecoder(Payload);
			Decode(decoder);
		}
	}

	#region IValidatable

	bool IValidatable.Valid()
	{
		bool valid = (
			Players != null && (Players as IValidatable).Valid() && RequestId != null && !RequestId.IsEmpty
		);

		if (!valid)
		{
			App.Log("BackendLadderListElement.Valid() rejects:", App.LogLevel.e_error);
		}
		
		return valid;
	}

	#endregion

	public BackendPlayer GetOpponent()
	{
		foreach (AccountId accountId in Players.Keys)
		{
			if (GameSession.LocalAccountId != accountId)
			{
				return Players[accountId];
			}
		}
		return null;
	}

	public BackendPlayer GetLocalPlayer()
	{
		BackendPlayer localPlayer = null;
		Players.TryGetValue(GameSession.LocalAccountId, out localPlayer);
		return localPlayer;
	}

	#region IDecodable

	public void Decode(NetworkDecoder decoder)
	{
		RequestId		= new LadderRequestId(decoder.ReadString("ladder_request_id"));
		Players			= decoder.Read<BackendPlayers>("player_meta_data");
	}
	#endregion
}
