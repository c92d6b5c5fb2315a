/*
 * Holds one game's metadata as exchanged with the server, turns it into named network fields and
 * back, and answers turn, acknowledgement and per-player questions for the client. Decode fills
 * the fields from a NetworkDecoder, takes FirstPlayerId from the first PlayerOrder entry and then
 * assigns colours in player order. Encode writes the same fields back and stamps blob version 31
 * unless asked to echo the decoded one. CreateOfflineHeader builds a two-player header locally
 * with fresh seeds and empty mutable values. PlayerOrder and the Players dictionary feed the turn,
 * opponent, colour and per-player lookups, and several of these index them without checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Game cloud data replicating server-side GameHeader
/// </summary>
public class BackendGameHeader : BackendResponse, IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned
{
    /// <summary>
    /// Shuffle version numbers; CreateOfflineHeader gives BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION
    /// to each BackendPlayer it builds.
    /// </summary>
    public static int WEIGHTED_SHUFFLE_VERSION_OLD = 0;
    public static int BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION = 1;
    public static readonly AccountId TieGameAccountId = new AccountId("TieGame");

    /// <summary>
    /// true if the header has been acknowledged by both players.
    /// </summary>
    public bool Acknowledged = true; // Default to true because that makes the most sense in offline scenarios.
    public DateTimeOffset CreatedTimestamp;
    public DateTimeOffset LastUpdateTimestamp;
    public AccountId CreatorId;
    public AccountId FirstPlayerId;
    public BackendGameType GameType;
    /// <summary>
    /// true if the match was played in Ranked mode, false otherwise.
    /// </summary>
    public bool Ranked = true; // Default to true because that makes the most sense in offline scenarios.
    public MapId MapId;
    public int PointsToWin = GameDefinition.DefaultPointsToWin;
    public bool PendingChallenge;
    public int TurnNumber;
    
    /// <summary>
    /// The Ids of the players, in the order they are playing.
    /// </summary>
    /// <value>The player order.</value>
    public AccountId[] PlayerOrder;
    public BackendPlayers Players;
    public AccountId WinnerId;
    public BackendGameStatus GameStatus;
    public GameId GameId;
    public int ChatMessages;
    public BackendRedeemGameResponse Results;
    public BackendMutableValues PreviousMutableValues;
    public BackendMutableValues MutableValues;

    /// <summary>
    /// Blob version read from "game_data_version". Clone copies it and offline creation sets it to
    /// 31. Valid requires it to be non-negative, and the two blob-version properties below read it.
    /// </summary>
    int m_deserializedBlobVersion;

    public bool IsChallengerLocal
    {
        get
        {
            // True only for the creator of a challenge that is still pending; once the challenge
            // is no longer pending it is false for both sides.
            return GameSession.LocalAccountId == CreatorId && PendingChallenge;
        }
    }

    public bool IsRankedMatch
    {
        get
        {
            return Ranked;
        }
    }

    public string ObfuscateGameId()
    {
        // Returns the decimal text of GameId's hash code, not the id itself, so GameId must be
        // set.
        return this.GameId.GetHashCode().ToString();
    }

    /// <summary>
    /// Use this method to obtain a new seed for MersenneTwister.
    /// Using MersenneTwister(0) produces a constant sequence of values.
    /// Random.Range(), on the other hand, produces a different sequence of values even when initialized with the same seed.
    /// </summary>
    /// <returns>A seed value ready for use by MersenneTwister.</returns>
    public static int GetSeed()
    {
        // The int overload of Random.Range excludes its upper bound, so seeds fall in 1..268435454
        // and are never zero.
        return UnityEngine.Random.Range(1, 268435455); // Clamped to less than 28 hex bits.
    }

    internal bool MightHaveBloatedBlob
    {
        // A header decoded with blob version 27 reports true, and one decoded with 28 reports
        // false; the flag comes only from the stored version.
        get { return m_deserializedBlobVersion < 28; }
    }

    internal bool HasCompatibleBlobVersion 
    {
        // BackendGames drops every decoded header where this is false, e.g. one stamped 32;
        // versions up to 31 pass.
        get { return m_deserializedBlobVersion <= 31 ;} // Backwards compatibility: version 31 just corresponds to having per-player mutable values.
    }

    /// <summary>
    /// Copies field by field. PlayerOrder gets a new array, and each player, Results and both
    /// mutable value sets are cloned, while id-typed fields are assigned as they are. PlayerOrder
    /// and Players must be non-null or the copy throws.
    /// </summary>
    public BackendGameHeader Clone()
    {
        BackendGameHeader newHeader = new BackendGameHeader();

        newHeader.CreatorId = this.CreatorId;
        newHeader.FirstPlayerId = this.FirstPlayerId;
        newHeader.GameType = this.GameType;
        newHeader.Ranked = this.Ranked;
        newHeader.Acknowledged = this.Acknowledged;
        newHeader.MapId = this.MapId;
        newHeader.PointsToWin = this.PointsToWin;
        newHeader.m_deserializedBlobVersion = this.m_deserializedBlobVersion;
        newHeader.PendingChallenge = this.PendingChallenge;
        newHeader.TurnNumber = this.TurnNumber;

        newHeader.PlayerOrder = new List<AccountId>(this.PlayerOrder).ToArray();

        newHeader.Players = new BackendPlayers();
        foreach (KeyValuePair<AccountId, BackendPlayer> kvp in this.Players)
        {
            newHeader.Players[kvp.Key] = kvp.Value.Clone();
        }
        
        newHeader.GameId = this.GameId;
        newHeader.WinnerId = this.WinnerId;
        newHeader.GameStatus = this.GameStatus;
        newHeader.CreatedTimestamp = this.CreatedTimestamp;
        newHeader.LastUpdateTimestamp = this.LastUpdateTimestamp;
        newHeader.ChatMessages = this.ChatMessages;
        newHeader.Results = this.Results == null ? null : this.Results.Clone();
        if (PreviousMutableValues != null) {
            newHeader.PreviousMutableValues = this.PreviousMutableValues.Clone();
        }
        if (MutableValues != null) {
            newHeader.MutableValues = this.MutableValues.Clone();
        }

        return newHeader;
    }

    public override string ToString()
    {
        return string.Format("BackendGameHeader:\n" +
            "\tCreatorId = {0}\n" +
                             "\tFirstPlayerId = {1}\n" +
                             "\tDeserializedBlobVersion = {2}\n" +
                             "\tTurnNumber = {3}\n" +
                             "\tPointsToWin = {4}\n" +
                             "\tPlayerOrder.Length = {5}\n" + // This is here to help diagnose ToString issues due to null players / null PlayerOrder.
                             "\tPlayers = {6}\n" +
                             "\tChatMessages = {7}\n",
                             CreatorId,
                             FirstPlayerId,
                             m_deserializedBlobVersion,
                             TurnNumber,
                             PointsToWin,
                             PlayerOrder != null ? PlayerOrder.Length.ToString() : "null",
                             Players != null ? Players.ToString() : "null",
                             ChatMessages);
    }

    /// <summary>
    /// Ordinary encoding always writes blob version 31.
    /// </summary>
    public void Encode(NetworkEncoder encoder)
    {
        Encode(encoder, false);
    }

    /// <summary>
    /// Some backend tooling might have need to roundtrip a game header including various fields that a full client might interpret incorrectly.
    /// The parameter is an emergency switch.
    /// </summary>
    internal void Encode(NetworkEncoder encoder, bool usePerverseBlobVersioning)
    {
        encoder.WriteVersion(this);
        encoder.Write("created_at", CreatedTimestamp);
        encoder.Write("updated_at", LastUpdateTimestamp);
        encoder.WriteStringArray("players", PlayerOrder); 
        encoder.Write("created_by", CreatorId.ToString());

        // Encoding resets FirstPlayerId from PlayerOrder as a side effect, so it changes this
        // object and needs a non-empty PlayerOrder.
        FirstPlayerId = PlayerOrder [0]; // FirstPlayer id should always be the equal to the first elements GameOrder id.
        
        encoder.Write("map_id", MapId.Id);
        encoder.Write("points_to_win", PointsToWin);
        encoder.Write("game_type", GameType);
        encoder.Write("ranked",Ranked);
        encoder.Write("acked", Acknowledged);
        encoder.Write("game_status", GameStatus.ToString().ToLower());
        encoder.Write("turn", TurnNumber);
        encoder.Write("player_meta_data", Players);
        // With usePerverseBlobVersioning the decoded version is echoed, so a header read at 27 is
        // written back as 27 instead of 31.
        int blobVersion = 31;
        if (usePerverseBlobVersioning)
        {
            blobVersion = m_deserializedBlobVersion;
        }
        encoder.Write("game_data_version", blobVersion);
        // winner_id and game_id are left out entirely when null; every other field is always
        // written.
        if (WinnerId != null)
            encoder.Write("winner_id", WinnerId.ToString());
        encoder.Write("pending_challenge", PendingChallenge);
        if (GameId != null)
            encoder.Write("game_id", GameId.ToString());
        encoder.Write("previous_mutable_values", PreviousMutableValues);
        encoder.Write("mutable_values", MutableValues);
    }

    /// <summary>
    /// The order of reads matters. PlayerOrder must be filled before FirstPlayerId is taken from
    /// it, and Players and PlayerOrder must both be in place before AssignPlayerColors runs at the
    /// end.
    /// </summary>
    public void Decode(NetworkDecoder decoder)
    {
        GameId = new GameId(decoder.ReadString("game_id"));
        // When parsing fails, DateTimeOffset.TryParse leaves the timestamp at
        // DateTimeOffset.MinValue.
        DateTimeOffset.TryParse(decoder.ReadString("created_at"), out CreatedTimestamp);
        DateTimeOffset.TryParse(decoder.ReadString("updated_at"), out LastUpdateTimestamp);
        CreatorId = new AccountId(decoder.ReadString("created_by"));
        string[] playerOrderStrings = decoder.ReadStringArray("players");
        // An empty players array makes the PlayerOrder[0] read below throw.
        PlayerOrder = new AccountId[playerOrderStrings.Length];
        for (int i = 0; i < playerOrderStrings.Length; i++) {
            PlayerOrder[i] = new AccountId(playerOrderStrings[i]);
        }
        MapId = new MapId(decoder.ReadInt("map_id"));
        Acknowledged = decoder.ReadBool("acked");
        MathUtil.Enum.TryParse(decoder.ReadString("game_status"), true, out GameStatus);
        TurnNumber = decoder.ReadInt("turn");
        PointsToWin = decoder.ReadInt("points_to_win");
        m_deserializedBlobVersion = decoder.ReadInt("game_data_version");
        Players = decoder.Read<BackendPlayers>("player_meta_data");

        FirstPlayerId = PlayerOrder[0]; // FirstPlayer id should always be the equal to the first elements GameOrder id.

        // An integer outside BackendGameType is ignored, so GameType keeps its earlier value,
        // which is the enum default for a fresh header.
        int backendGameTypeInt = decoder.ReadInt("game_type");
        if (System.Enum.IsDefined(typeof(BackendGameType), backendGameTypeInt))
        {
            GameType = (BackendGameType)backendGameTypeInt;
        }
        Ranked = decoder.ReadBool("ranked");

        PendingChallenge = decoder.ReadBool("pending_challenge");
        
        string winner = decoder.ReadString("winner_id");
        // Results is read only when winner_id is present; otherwise it keeps its earlier value.
        if (winner != null)
        {
            WinnerId = new AccountId(winner);
            Results = decoder.Read<BackendRedeemGameResponse>("results");
        }
        ChatMessages = decoder.ReadInt("chat_messages");
        PreviousMutableValues = decoder.Read<BackendMutableValues>("previous_mutable_values");
        MutableValues = decoder.Read<BackendMutableValues>("mutable_values");

        AssignPlayerColors();
    }
    
    /// <summary>
    /// Reports the header as unversioned with -1, unlike BackendResponse, which reports its parsed
    /// Version.
    /// </summary>
    public override bool IsVersioned(out int version)
    {
        version = -1;
        return false;
    }

    public bool Valid()
    {
        // Requires exactly two ids in PlayerOrder, a non-null Players set that passes its own
        // check, a non-negative blob version and turn, and ChatMessages of at least -1.
        // PointsToWin is range-checked against 1 and 100.
        bool valid = null != CreatorId
                     && null != FirstPlayerId
                     && 0 <= m_deserializedBlobVersion
                     && 0 <= TurnNumber
                     && MathUtil.Enum.InRange(PointsToWin, 1, 100)
                     && null != PlayerOrder
                     && PlayerOrder.Length.Equals(2)
                     && null != Players && Players.Valid()
                     && -1 <= ChatMessages;
                     // Results can be null if the game hasn't ended yet.
        return valid;
        
    }

    public bool Playable()
    {
        // Players.Playable runs only after Valid has passed, because && short-circuits, so Players
        // is known to be non-null there.
        bool playable = this.Valid() && this.Players.Playable();
        return playable;
    }

    public void UpdatePlayerAccountStatus(AccountId accountId, BackendPlayer.StatusType status)
    {
        // Indexes Players directly, so the account must already be a participant.
        Players[accountId].Status = status;
    }

    public void UpdatePlayerAccountOutcome(AccountId accountId, BackendPlayer.OutcomeType outcome)
    {
        Players[accountId].Outcome = outcome;
        // Only Won changes WinnerId; any other outcome leaves an earlier winner in place.
        if (outcome == BackendPlayer.OutcomeType.Won)
        {
            WinnerId = accountId;
        }
    }

    public static BackendGameHeader CreateOfflineHeader(MapId mapId)
    {
        return CreateOfflineHeader(mapId, GetDummyAccountIds());
    }

    /// <summary>
    /// Gets the dummy account ids.
    /// </summary>
    public static AccountId[] GetDummyAccountIds()
    {
        return new AccountId[] { new AccountId("Dummy account1"), new AccountId("Dummy account2") };
    }

    /// <summary>
    /// Uses only the first two ids, so at least two are required and any extras are ignored. Both
    /// players get the default deck, the same avatar, separate GetSeed values and the balanced
    /// shuffle version. The fifth constructor argument is 0 for the first player and 1 for the
    /// second.
    /// </summary>
    public static BackendGameHeader CreateOfflineHeader(MapId mapId, params AccountId[] accountIds)
    {
        BackendGameHeader header = new BackendGameHeader();
        header.GameId = new GameId("offline_game");
        header.GameStatus = BackendGameStatus.Open;
        header.LastUpdateTimestamp = DateTimeOffset.UtcNow;
        header.MapId = mapId;
        header.PointsToWin = GameDefinition.DefaultPointsToWin;

        header.Players = new BackendPlayers();

        header.PlayerOrder = new AccountId[2];
        header.PlayerOrder[0] = accountIds[0];
        header.PlayerOrder[1] = accountIds[1];
        
        header.Players.Add
        (
        	header.PlayerOrder[0],
        	new BackendPlayer
            (
        		header.PlayerOrder[0], 
        	    "Crafty McGill",
                DeckConfig.CreateDefaultDeckConfig(),
                new ItemId("avatar.captain_biggs"),
                0, 
                0,
                GetSeed(),
                BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION,
                BackendPlayer.AIType.None,
                0,
                0,
                0,
                0,
                0
            )
        );

        header.Players.Add
        (
            header.PlayerOrder[1],
            new BackendPlayer
            (
                header.PlayerOrder[1],
                "Blackbeard Johnson",
                DeckConfig.CreateDefaultDeckConfig(),
                new ItemId("avatar.captain_biggs"),
                1,
                0,
                GetSeed(),
                BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION,
                BackendPlayer.AIType.None,
                0,
                0,
                0,
                0,
                0
            )
        );

        header.TurnNumber = 0;
        header.PendingChallenge = false;
        header.CreatorId = header.PlayerOrder [0];
        header.FirstPlayerId = header.PlayerOrder[0];

        // Stamped 31 so the offline header matches what Encode writes and passes
        // HasCompatibleBlobVersion. Acknowledged is cleared here, unlike the field default of
        // true.
        header.m_deserializedBlobVersion = 31;
        header.Acknowledged = false;

        // Previous and current mutable values each start with one empty entry per participant,
        // keyed by the player's AccountId.
        header.PreviousMutableValues = new BackendMutableValues();
        foreach (var player in header.Players.Values)
        {
            header.PreviousMutableValues[player.AccountId] = new BackendPlayerMutableValue();
        }

        header.MutableValues = new BackendMutableValues();
        foreach (var player in header.Players.Values)
        {
            header.MutableValues[player.AccountId] = new BackendPlayerMutableValue();
        }

        header.AssignPlayerColors();

        return header;
    }

    public BackendGameStatus GetDisplayStatus(AccountId accountPerspective)
    {
        // An account that still has to acknowledge sees Ended whatever the stored status is, e.g.
        // the winner of a Surrendered game.
        return NeedsToAcknowledge(accountPerspective) ? BackendGameStatus.Ended : GameStatus;
    }

    public bool AccountWon(AccountId account)
    {
        // A null WinnerId means no winner is recorded, so the result is false.
        return WinnerId == null ? false : WinnerId == account;
    }

    /// <summary>
    /// Returns the first matching opponent of the provided account id, if the game is between the two provided account ids.
    /// NEEDS TO BE OVERHAULED WHEN WE MOVE TO SUPPORTING MORE THAN TWO PLAYER GAMES.
    /// </summary>
    public AccountId GetFirstOpponentOf(AccountId accountId)
    {
        // Returns the first PlayerOrder entry that compares unequal to accountId. For an account
        // outside the game that is the first player, and the result is null only when every entry
        // equals accountId.
        AccountId firstOpponentId = null;

		for (int i = 0; i < this.PlayerOrder.Length; i++)
		{
			if (this.PlayerOrder[i] != accountId)
			{
				firstOpponentId = this.PlayerOrder[i];
				break;
			}
		}

        return firstOpponentId;
    }

    public int GetPlayerCount()
    {
        return PlayerOrder.Length;
    }

    public bool NeedsToAcknowledge(AccountId accountId)
    {
        if (PlayerOrder == null) {
            return false;
        }
        if (!Acknowledged) {
            if (TurnNumber > 50) {
                // After turn 50 the account that must acknowledge is whoever GameMode computes as
                // the current player for this turn count, whatever the status.
                int currentPlayerIndex = GameMode.CurrentPlayerIndexFromTurnNumber (TurnNumber, PlayerOrder.Length);
                return accountId == PlayerOrder [currentPlayerIndex];
            } else {
                // Up to turn 50, e.g. turn 12: in an Ended game every account other than WinnerId
                // must acknowledge, and in a Surrendered game only WinnerId must.
                if (GameStatus == BackendGameStatus.Ended && WinnerId != accountId) 
                {
                    return true;
                }
                if (GameStatus == BackendGameStatus.Surrendered && WinnerId == accountId) 
                {
                    return true;
                }
            }
            
        }
        return false;
    }

    /// <summary>
    /// Determines whether the account with the specified account ID should have its dashboard entry have an active "your turn" look to it, or not.
    /// </summary>
    /// <returns><c>true</c> if the account's dashboard entry should be highlighted; otherwise, <c>false</c>.</returns>
    /// <param name="accountId">Account ID.</param>
    public bool IsAccountTurnActive(AccountId accountId)
    {
        if (PlayerOrder == null) {
            return false;
        }
        // This code assumes the game is one-on-one.
        if (PendingChallenge)
        {
            return false;
        }

        if (NeedsToAcknowledge(accountId))
        {
            return true;
        }

        if (GameStatus != BackendGameStatus.Open)
        {
            return false;
        }

        // Turns alternate, with FirstPlayerId acting on odd turns. For example, TurnNumber 1, or 0
        // after clamping, gives safeTurn 0, active for index 0; TurnNumber 4 gives 3, which is
        // odd, so index 1 is active.
        int safeTurn = Mathf.Clamp(TurnNumber - 1, 0, int.MaxValue);
        
        // Any account other than FirstPlayerId, even one not in the game, counts as the second
        // player.
        int selfPlayerIndex = (accountId == FirstPlayerId) ? 0 : 1;
        return ((safeTurn % 2) == selfPlayerIndex);
    }

    public DeckConfig GetDeckOf(AccountId accountId)
    {
        // This and the following Get...Of lookups index Players directly and require the account
        // to be present.
        return Players[accountId].DeckConfig;
    }

    public ItemId GetAvatarIdOf(AccountId accountId)
    {
        return Players[accountId].AvatarId;
    }

    public string GetDisplayNameOf(AccountId accountId)
    {
        return Players[accountId].DisplayName;
    }

    public Color GetPlayerColorOf(AccountId accountId)
    {
        return (Players[accountId].PlayerColor);
    }

    public Color GetPlayerUIColorOf(AccountId accountId)
    {
        return (Players[accountId].PlayerUIColor);
    }

    public int GetAccountIndex(AccountId accountId)
    {
        // An account that is not found gives 0, the same index as the first player.
        int index = 0;

        for (int i=0; i<PlayerOrder.Length; i++)
        {
            if (PlayerOrder[i] == accountId)
            {
                index = i;
                break;
            }
        }

        return index;
    }

    /// <summary>
    /// Lazily walks PlayerOrder and yields each player found in Players, skipping ids with no entry
    /// or a null entry, so it can yield fewer players than PlayerOrder holds.
    /// </summary>
    public IEnumerable<BackendPlayer> GetOrderedPlayers()
    {
        int playerIndex = 0;

        while (playerIndex < PlayerOrder.Length)
        {
            AccountId playerId = PlayerOrder[playerIndex];

            if (Players.ContainsKey(playerId))
            {
                BackendPlayer currentPlayer = Players[playerId];

                if (currentPlayer != null)
                {
                    yield return currentPlayer;
                }
            }

            playerIndex++;
        }
    }

    private void AssignPlayerColors()
    {
        // playerIndex counts yielded players, so colour slots are handed out without gaps.
        // ShipColors and UIColors need at least as many entries as there are yielded players.
        int playerIndex = 0;

        foreach (BackendPlayer orderedPlayer in GetOrderedPlayers())
        {
            orderedPlayer.PlayerColor = GameDefinition.ShipColors[playerIndex];
            orderedPlayer.PlayerUIColor = GameDefinition.UIColors[playerIndex];

            playerIndex++;
        }
    }
}
