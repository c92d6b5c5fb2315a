/// <summary>
/// Carries a player's acceptance of a challenge request to the backend. The constructor captures
/// the request id, player data, map, win target, achievement progress and a Base64 snapshot of the
/// game definition, and Encode writes them as named fields after a version header. Valid only
/// requires a map id.
/// </summary>
public class BackendAcceptChallenge : IEncodable, IValidatable, IVersioned
{
  internal const int BlobVersion = 31;

  public readonly string GameBlob;
  public readonly BackendAchievementProgress AchievementProgress;
  public MapId MapId;
  public readonly int PointsToWin;
  public readonly ChallengeRequestId ChallengeRequest;
  public readonly BackendPlayer Player;

  public BackendAcceptChallenge(ChallengeRequestId challengeRequest, BackendPlayer player, MapId mapId,
                                int pointsToWin, GameDefinition gameDef, BackendAchievementProgress achievementProgress)
    : base()
  {
    this.ChallengeRequest = challengeRequest;
    this.Player = player;
    this.MapId = mapId;
    this.PointsToWin = pointsToWin;
    // GameBlob stays null when no game definition is given, and Encode then writes game_data as
    // null.
    this.GameBlob = null;
    if (null != gameDef) {
      this.GameBlob = gameDef.ToBase64String(null);
    }
    this.AchievementProgress = achievementProgress;
  }

  bool IValidatable.Valid()
  {
    bool isValid = null != this.MapId;
    return isValid;
  }

  public void Encode(NetworkEncoder encoder)
  {
    encoder.WriteVersion(this);
    encoder.Write("challenge_id", this.ChallengeRequest.ToString());
    encoder.Write("player_meta_data", this.Player);
    encoder.Write("map_id", this.MapId.Id);
    encoder.Write("points_to_win", this.PointsToWin);
    encoder.Write("game_data_version", BackendAcceptChallenge.BlobVersion);
    encoder.Write("game_data", this.GameBlob);
    encoder.Write("achievement_progress", this.AchievementProgress);
  }

  public bool IsVersioned(out int version)
  {
    version = 1;
    return true;
  }
}
