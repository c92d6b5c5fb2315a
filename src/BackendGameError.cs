/*
 * Describes a failed game request: the backend error, the HTTP response, whether a game is still
 * awaited, whether it was a friend match, and a reason parsed from the server's text.
 */
using System;

public class BackendGameError
{
  public readonly BackendError Error;
  public readonly ErrorReason Reason;
  public readonly HttpResponse Response;
  public readonly bool AwaitingGame;
  public readonly bool IsFriendMatch;

  public enum ErrorReason
  {
    None,
    YouHaveTooManyGames,
    TheyHaveTooManyGames,
    TooManyGamesTogether,
    TooManyRequestsToFriend,
    TooManyLadderRequests,
    NoMatch,
    RoomToChallenge,
    Unknown
  }

  /// <summary>
  /// Defaults awaitingGame and isFriendMatch to false.
  /// </summary>
  public BackendGameError(HttpResponse response, BackendError error, string reason, bool awaitingGame = false) 
    : this(response, error, reason, awaitingGame, false)
  {
  }
  
  public BackendGameError(HttpResponse response, BackendError error, string reason, bool awaitingGame, bool isFriendMatch)
  {
    this.Response = response;
    this.Error = error;
    this.AwaitingGame = awaitingGame;
    this.IsFriendMatch = isFriendMatch;
    // Enum.Parse matches member names case-sensitively, or numeric text; null, empty or unknown
    // text throws and becomes Unknown, so NoMatch parses but nomatch gives Unknown.
    try {
      this.Reason = (ErrorReason)Enum.Parse(typeof(ErrorReason), reason);
    } catch (Exception) {
      this.Reason = ErrorReason.Unknown;
    }
  }
}
