/// <summary>
/// Builds the request that starts a game from ladder requests: map, points to win, achievement
/// progress and an optional Base64 snapshot of the game definition, sent with BlobVersion as
/// game_data_version. Valid requires only a map id, which Encode dereferences; a null definition
/// leaves GameBlob null.
/// </summary>
public class BackendCreateGame : IEncodable, IValidatable, IVersioned
{
  internal const int BlobVersion = 31;

  public readonly string GameBlob;
  public readonly BackendAchievementProgress AchievementProgress;
  public MapId MapId;
  public readonly int PointsToWin;
  public readonly LadderRequestId[] LadderRequests;

  public BackendCreateGame(LadderRequestId[] ladderRequests, MapId mapId, int pointsToWin, GameDefinition gameDef, BackendAchievementProgress achievementProgress)
    : base()
  {
    this.LadderRequests = ladderRequests;
    this.MapId = mapId;
    this.PointsToWin = pointsToWin;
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
    // The version from IsVersioned, which is 1, is written before any field.
    encoder.WriteVersion(this);
    encoder.WriteStringArray("ladder_requests", this.LadderRequests);
    encoder.Write("map_id", this.MapId.Id);
    encoder.Write("points_to_win", this.PointsToWin);
    encoder.Write("game_data_version", BackendCreateGame.BlobVersion);
    encoder.Write("game_data", this.GameBlob);
    encoder.Write("achievement_progress", this.AchievementProgress);
  }

  public bool IsVersioned(out int version)
  {
    version = 1;
    return true;
  }
}
