/// <summary>
/// Outgoing matchmaking request pairing a player with a game type. It is valid only when the player
/// exists and is valid, encodes the player under player_meta_data and the game type as an int, and
/// reports no version (-1, false).
/// </summary>
public class BackendLadderMatchRequest : IEncodable, IValidatable, IVersioned
{
	public BackendPlayer Player = null;
	public BackendGameType GameType;

	public BackendLadderMatchRequest()
	{
	}
	
	public BackendLadderMatchRequest(BackendPlayer player, BackendGameType gameType)
	{
		Player = player;
		GameType = gameType;
	}

	#region IValidatable

	bool IValidatable.Valid()
	{
		bool valid = 
			Player != null && 
			((IValidatable)Player).Valid();
		return valid;
	}

	#endregion

	#region IEncodable

	public void Encode(NetworkEncoder encoder)
	{
		encoder.Write("player_meta_data", Player);
		encoder.Write("game_type", (int)GameType);
	}
	#endregion

	#region IVersioned

	public bool IsVersioned(out int version)
	{
		version = -1;

		return false;
	}
	#endregion
}
