/*
 * Builds the request that challenges an opponent, sending both players' metadata keyed by account
 * id, the game type as its integer value and whether it is a friend request.
 */
using System;

public class BackendCreateChallenge : IEncodable, IValidatable, IVersioned
{
  public AccountId OpponentId;
  public BackendPlayers Players;
  public BackendGameType GameType;
  public bool IsFriendRequest;

  public BackendCreateChallenge(AccountId opponentId, BackendPlayer player1, BackendPlayer player2, BackendGameType gameType, Boolean isFriendRequest)
  {
    this.OpponentId = opponentId;
    this.Players = new BackendPlayers();
    // Players are keyed by AccountId, so if both players share an account the second overwrites
    // the first and one entry remains.
    this.Players[player1.AccountId] = player1;
    this.Players[player2.AccountId] = player2;
    this.GameType = gameType;
    this.IsFriendRequest = isFriendRequest;
  }

  bool IValidatable.Valid()
  {
    bool isValid = null != this.OpponentId &&
                   null != Players && ((IValidatable)Players).Valid();
    return isValid;
  }

  public void Encode(NetworkEncoder encoder)
  {
    encoder.WriteVersion(this);
    encoder.Write("opponent_id", this.OpponentId.ToString());
    encoder.Write("game_type", (int)this.GameType);
    encoder.Write("player_meta_data", Players);
    encoder.Write("is_friend_request", IsFriendRequest);
  }

  public bool IsVersioned(out int version)
  {
    version = 1;
    return true;
  }
}
