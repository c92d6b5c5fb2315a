/// <summary>
/// Contains the information necessary to update a game owned by the current
/// user.
/// </summary>
public class BackendUpdateGame : IEncodable, IValidatable, IVersioned
{
	/// Defines a specific Base64 encoding version.
	internal const int BlobVersion = 31;

	/// Header information for the game.
	public BackendGameHeader GameHeader;

	/// Game data blob.
	public readonly string GameBlob;

	/// Contains all achievement progress recorded during the current game play session.
	public readonly BackendAchievementProgress AchievementProgress;

	public BackendUpdateGame(BackendGameHeader header, GameDefinition gameDef,
		BackendAchievementProgress achievementProgress)
	{
		GameHeader = header;
		// With no game definition the blob stays null and is still written as "game_data".
		GameBlob = null;
		if (gameDef != null)
		{
			// The blob is produced once at construction, so later changes to gameDef are not sent.
			GameBlob = gameDef.ToBase64String(null);
		}
		this.AchievementProgress = achievementProgress;
	}

    /// Ensure validity of this object.
    bool IValidatable.Valid()
	{
		// GameHeader is cast and used directly, so a null header fails here rather than returning
		// false.
		bool isValid = ((IValidatable)GameHeader).Valid() &&
			this.AchievementProgress != null &&
			((IValidatable)this.AchievementProgress).Valid();
		return isValid;
	}

	/// Write key/value pairs to encoder.
	public void Encode(NetworkEncoder encoder)
	{
		encoder.WriteVersion(this);
		encoder.Write("game_header", GameHeader as IEncodable);
		// The blob format version is sent alongside the data so the server can decode the Base64
		// blob; change BlobVersion together with the blob format.
		encoder.Write("game_data_version", BlobVersion);
		encoder.Write("game_data", GameBlob);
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
