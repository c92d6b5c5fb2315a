/// <summary>
/// Decodes a matchmaking result under response version 2: found is always read, then either a
/// reason or the ladder_requests strings turned into LadderRequestId values. Valid accepts an
/// unfound match with no requests, or a found match with exactly two non-null ids, logging any
/// rejection. The parameterless constructor passes null text and Unknown, so nothing decodes and
/// the object starts unfound.
/// </summary>
public class BackendLadderMatch : BackendResponse, IValidatable , IDecodable
{
	public static readonly int BACKEND_LADDER_MATCH_VERSION = 2;

	public static readonly int NUMBER_OF_PLAYERS_PER_GAME = 2;

	public bool Found = false;
	public string Reason = null;

	public LadderRequestId[] LadderRequests = null;

	public BackendLadderMatch()
		: this(null, BackendError.Unknown)
	{
	}

	public BackendLadderMatch(string responseText, BackendError error)
        : base(responseText, error, BACKEND_LADDER_MATCH_VERSION)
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
		var valid =
		(
			( !Found && LadderRequests == null )
		||
			(
				Found &&
				LadderRequests != null &&
				LadderRequests.Length == NUMBER_OF_PLAYERS_PER_GAME &&
				LadderRequests[0] != null &&
				LadderRequests[1] != null
			)
		);

		if (!valid)
		{
			App.Log("BackendLadderMatch.Valid() rejects:", App.LogLevel.e_error);
		}
		
		return valid;
	}

	#endregion

	#region IDecodable

	public void Decode(NetworkDecoder decoder)
	{
		Found = decoder.ReadBool("found");

		if (!Found)
		{
			Reason = decoder.ReadString("reason");
		}
		else
		{
			var requests = decoder.ReadStringArray("ladder_requests");
			LadderRequests = new LadderRequestId[requests.Length];
			for (var i = 0; i < requests.Length; ++i)
			{
				LadderRequests[i] = new LadderRequestId(requests[i]);
			}
		}
	}
	#endregion
}
