/*
 * Decodes a challenge from the backend: its id, whether it is a friend match, per-player metadata
 * keyed by account and the order of players. The constructor decodes only on success with a
 * payload, and the lookup helpers compare player keys against GameSession.LocalAccountId.
 */
using System;

public class BackendChallenge : BackendResponse, IValidatable, IDecodable, IVersioned
{
  public bool IsFriendMatch;
  public BackendPlayers Players;
  
  public AccountId[] PlayerOrder;
  public ChallengeRequestId ChallengeId;
  public BackendGameHeader GameHeader;

  public BackendChallenge() : this(null, BackendError.Unknown)
  {
  }

  public BackendChallenge(string responseText, BackendError error) : base(responseText, error, 1)
  {
    if(Success && (null != this.Payload)) {
      JsonDecoder jsonDecoder = new JsonDecoder(this.Payload);
      this.Decode(jsonDecoder);  // Calls IDecodable.Decode(NetworkDecoder)
    }
  }

  bool IValidatable.Valid()
  {
    // A challenge needs a non-empty id, valid player data and exactly two entries in PlayerOrder.
    bool isValid = null != this.ChallengeId && false == ChallengeId.IsEmpty && null != this.Players &&
                   ((IValidatable)Players).Valid() && null != this.PlayerOrder && this.PlayerOrder.Length.Equals(2);
    return isValid;
  }

  /// <summary>
  /// Returns the first player whose account differs from the local one, or null when every player
  /// is local or none exist.
  /// </summary>
  public BackendPlayer GetOpponent()
  {
    foreach (AccountId accountId in Players.Keys) {
      if (GameSession.LocalAccountId != accountId) {
        return Players[accountId];
      }
    }
    return null;
  }

  public BackendPlayer GetLocalPlayer()
  {
    BackendPlayer player = null;
    Players.TryGetValue(GameSession.LocalAccountId, out player);
    return player;
  }

  public void Decode(NetworkDecoder decoder)
  {
    ChallengeId = new ChallengeRequestId(decoder.ReadString("challenge_id"));
    IsFriendMatch = decoder.ReadBool("is_friend_match");
    Players = decoder.Read<BackendPlayers>("player_meta_data");
    string[] playerOrder = decoder.ReadStringArray("players");
    PlayerOrder = new AccountId[playerOrder.Length];
    for(int i=0; i<playerOrder.Length; i++) {
      PlayerOrder[i] = new AccountId(playerOrder[i]);
    }
  }
}
