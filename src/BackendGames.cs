using System;
using System.Collections.Generic;
using System.Linq;

using MathUtil;

/// <summary>
/// Contains a response to a GET_GAMES method request.
/// </summary>
public class BackendGames : BackendResponse, IValidatable
{
	public BackendGameHeader[] GamesInProgress;
	public BackendLadderListElement[] LadderMatches;
	public BackendChallenge[] Challenges;
	public BackendLadderMatch FoundLadderMatch;

	/// <summary>
	/// Initializes a new instance of the <see cref="BackendGames"/> class.
	/// </summary>
	/// <param name="responseText">Response text.</param>
	/// <param name="error">Error.</param>
	internal BackendGames(string responseText, BackendError error)
		: base(responseText, error, 1)
	{
		// Payload has already been reduced to the "p" object by the base constructor, and is only
		// decoded if the version check passed.
		if (Success && (null != Payload))
		{
			JsonDecoder decoder = new JsonDecoder(Payload);

			// First read games from the response
			IEnumerable<BackendGameHeader> decodedGames = decoder.ReadArray<BackendGameHeader>("games");
			// The list is kept only if the whole array is valid, and then filtered to known
			// status, shipping maps and a compatible blob version. Otherwise, no real games are
			// listed.
			IEnumerable<BackendGameHeader> games = ValidationExtensions.Extensions.IsValidList(decodedGames) ?
				from g in decodedGames
				where g.GameStatus != BackendGameStatus.Unknown
				  && SceneLoader.IsShippingMap(g.MapId)
				  && g.HasCompatibleBlobVersion
				select g
				: Enumerable.Empty<BackendGameHeader>();


			// Then read ladder matches
			FoundLadderMatch = decoder.Read<BackendLadderMatch>("found_ladder_match");
            LadderMatches = decoder.ReadArray<BackendLadderListElement>("ladder_match_requests");
            // Each ladder request becomes a WaitingForRankedMatch header with no PlayerOrder, so
            // code that reads PlayerOrder must expect null for these entries.
            foreach (BackendLadderListElement ladderMatch in LadderMatches)
            {
                // Convert ladder match into a backend game header so that the dashboard won't need to case ladder matches and games separately.
                BackendGameHeader header = new BackendGameHeader();
                header.GameId = new GameId(ladderMatch.RequestId.ToString());
                header.GameStatus = BackendGameStatus.WaitingForRankedMatch;
                header.Players = ladderMatch.Players;
                
                // The query is lazy; everything is evaluated once, by the ToArray call below.
                games = games.Concat(Enumerable.Repeat(header, 1));
            }

			// Then read challenges
			Challenges = decoder.ReadArray<BackendChallenge>("challenge_requests");
            foreach (BackendChallenge challenge in Challenges)
            {
                // Convert challenge into a game header so that the dashboard won't need to case challenges and games separately.
                BackendGameHeader header = new BackendGameHeader();
                header.GameId = new GameId(challenge.ChallengeId.ToString());
                header.GameStatus = BackendGameStatus.Open;
                header.PendingChallenge = true;
                header.Players = challenge.Players;
                header.PlayerOrder = challenge.PlayerOrder;
                // The challenger is taken to be the first entry of the challenge's PlayerOrder,
                // which IsChallengerLocal relies on.
                header.CreatorId = challenge.PlayerOrder [0];

                games = games.Concat(Enumerable.Repeat(header, 1));
                // The challenge keeps the same header instance that is placed in GamesInProgress.
                challenge.GameHeader = header;
            }
            
            GamesInProgress = games.ToArray();
        }
    }

    /// <summary>
    /// Valid this instance.
    /// </summary>
    public bool Valid()
    {
		bool valid =
			ValidationExtensions.Extensions.IsValidList(GamesInProgress)
            && ValidationExtensions.Extensions.IsValidList(LadderMatches);

        return valid;
    }
}
