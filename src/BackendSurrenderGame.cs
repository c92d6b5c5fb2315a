/// <summary>
/// Contains the information necessary to surrender a game owned by the current
/// user.
/// </summary>
public class BackendSurrenderGame : IEncodable, IValidatable, IVersioned
{
	/// ID of the game to surrender.
	public readonly GameId SurrenderGameId;

	/// Contains all achievement progress recorded during the game until it was surrendered.
	public readonly BackendAchievementProgress AchievementProgress;

	public BackendSurrenderGame(GameId gameId,
		BackendAchievementProgress achievementProgress)
	{
		this.SurrenderGameId = gameId;
		this.AchievementProgress = achievementProgress;
	}

    /// Ensure validity of this object.
    bool IValidatable.Valid()
	{
		// Both the progress and a non-empty game id must be present; the null check goes through
		// AlphanumericIdentifier's comparison before IsEmpty is read.
		bool isValid = this.AchievementProgress != null &&
			((IValidatable)this.AchievementProgress).Valid() &&
			(AlphanumericIdentifier)null != (AlphanumericIdentifier)this.SurrenderGameId &&
			!this.SurrenderGameId.IsEmpty;
		return isValid;
	}

	/// Write key/value pairs to encoder.
	public void Encode(NetworkEncoder encoder)
	{
		// The version goes first; Encode uses the id without checking it, so Valid should pass
		// beforehand.
		encoder.WriteVersion(this);
		encoder.Write("game_id", SurrenderGameId.ToString());

		encoder.Write("achievement_progress",
			this.AchievementProgress as IEncodable);
	}

    /// The current version.
    public bool IsVersioned(out int version)
	{
		version = 1;
		return true;
	}
}
