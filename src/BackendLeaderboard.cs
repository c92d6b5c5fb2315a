/*
 * Decodes a ranked leaderboard from a server response into Player entries plus league and division
 * names, or builds one directly from values. Player entries decode themselves as the array is read
 * and report version 1.
 */
using System.Collections.Generic;
using ValidationExtensions;

public class BackendLeaderboard : BackendResponse, IValidatable
{
	#region Inner Classes
	public class Player : IValidatable, IDecodable , IVersioned
	{
		public AccountId PlayerId;
		public string Name;			// display name.
		public int Rank;			// current rank.
		public int PreviousRank;	// rank at the start of our season.
		public int SkillPoints;		// numerical rating of 'better than'.
		public int Wins;			// count of times this player has won games.
		public int Losses;			// count of times this player has lost games.
			
		public Player(AccountId playerId, string name, int rank, int previousRank, int skillPoints, int wins, int losses)
		{
			PlayerId = playerId;
			Name = name;
			Rank = rank;
			PreviousRank = previousRank;
			SkillPoints = skillPoints;
			Wins = wins;
			Losses = losses;
		}

		public Player()
		{}

		#region IValidatable

		bool IValidatable.Valid()
		{
			// Every number must be -1 or higher, so -1 passes and -2 fails; a null id or an empty
			// name also fails, and each rejection is logged.
			bool valid = (
				null != PlayerId && 
				!string.IsNullOrEmpty(Name) && 
				-1 <= Rank && 
				-1 <= PreviousRank && 
				-1 <= SkillPoints &&
				-1 <= Wins &&
				-1 <= Losses
			);

			if (!valid)
			{
				App.Log("BackendLeaderboard.Player.Valid() rejects:", App.LogLevel.e_error);
			}

			return valid;
		}

		#endregion

		#region IDecodable

		public void Decode(NetworkDecoder decoder)
		{
			// Fields are read only for version 1 or lower; a newer version leaves them at
			// defaults, which then fail Valid through the null id and empty name.
			int version = decoder.ReadVersion();
			if (version <= 1)
			{
				PlayerId		= new AccountId(decoder.ReadString("account_id"));
				Rank			= decoder.ReadInt("rank");
				Name			= decoder.ReadString("name");
				PreviousRank	= decoder.ReadInt("previous_rank");
				SkillPoints		= decoder.ReadInt("skill_points");
				Wins			= decoder.ReadInt("wins");
				Losses			= decoder.ReadInt("losses");
			}
		}
		#endregion

		#region IVersioned

		public bool IsVersioned(out int version)
		{
			version = 1;
			return true;
		}
		#endregion
	}
	#endregion

	public readonly List<Player> Players;
	public readonly string League;
	public readonly string Division;

	public BackendLeaderboard(List<Player> players, string league, string division)
	{
		Players = players;
		League = league;
		Division = division;
	}

	public BackendLeaderboard(string responseText, BackendError error)
        : base(responseText, error, 1)
	{
		// Players stays null when the call failed, the version is above 1 or the array is missing;
		// League and Division stay null in the first two cases.
		if (Success && Payload != null)
		{
			JsonDecoder decoder = new JsonDecoder(Payload);

			int version = decoder.ReadVersion();
			if (version <= 1)
			{
				var playerArray = decoder.ReadArray<Player>("players");
				if (playerArray != null)
				{
					Players = new List<Player>();
					foreach (var player in playerArray)
					{
						Players.Add(player);
					}
				}

				League = decoder.ReadString("league");
				Division = decoder.ReadString("division");
			}
		}
	}
	
	bool IValidatable.Valid()
	{
		// Requires IsValidList on Players and a non-empty league and division; unlike the Player
		// check, it logs nothing on rejection.
		var valid = 
			Players.IsValidList() && 
			!string.IsNullOrEmpty(League) &&
			!string.IsNullOrEmpty(Division);

		return valid;
	}
}
