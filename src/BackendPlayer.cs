/*
 * Holds one participant's setup record for a match: identity, display name, deck, avatar, match
 * status and outcome, shuffle seed, AI level and league statistics. Encode writes the fields under
 * fixed snake_case keys after a version marker, and Decode reads them back only when that marker
 * is 1, the same version IsVersioned reports. Valid checks identity and avatar data but tolerates
 * a missing deck, while Playable builds on Valid and also demands a valid deck. Clone copies every
 * field, passing the deck through SafeClone.
 */
using UnityEngine;

/// <summary>
/// Encapsulates a Backend player entry
/// </summary>
/// <remarks>@see IEncodable, IDecodable, IValidatable</remarks>
public class BackendPlayer : IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned, ICloneable<BackendPlayer>
{
#region Constants

    /// <summary>
    /// Starting value for PlayerColor and PlayerUIColor; neither colour is written by Encode or
    /// read by Decode, so a decoded player stays white until something assigns them.
    /// </summary>
    public static readonly Color DefaultColor = Color.white;

#endregion

#region Structure Definitions

    public enum StatusType
    {
        Active,
        Waiting,
        Invited,
        Unknown,
    }

    public enum OutcomeType
    {
        Won,
        Lost,
        None,
    }

    public enum AIType
    {
        Easy,
        Normal,
        Hard,
        None
    }

#endregion

#region Public Fields

    public AccountId AccountId;
    public string DisplayName;
    public DeckConfig DeckConfig;
    public ItemId AvatarId;
    public int AvatarLevel;
    public StatusType Status;
    public OutcomeType Outcome;
    public bool Redeemed;
    public int Seed;
    public int ShuffleVersion;
    /// <summary>
    /// None is the default; Encode writes the member name unchanged, such as "Hard", and Decode
    /// parses it ignoring case, so renaming a member changes the wire value.
    /// </summary>
    public AIType AI = AIType.None;
    public int Handicap;
    public Color PlayerColor = DefaultColor;
    public Color PlayerUIColor = DefaultColor;
    public int League;
    public int SkillPoints;
    public int GamesWon;
    public int GamesLost;

#endregion

#region Accessors functions

    /// <summary>
    /// Name length bounds of 2 to 20 characters; Valid here only requires a non-empty DisplayName
    /// and does not check them.
    /// </summary>
    public static int MaxPlayerNameLength
    {
        get { return 20; }
    }

    public static int MinPlayerNameLength
    {
        get { return 2; }
    }

#endregion

#region Public Methods

    /// <summary>
    /// Constructor
    /// </summary>
    public BackendPlayer()
	{
	}

    /// <summary>
    /// Constructor
    /// </summary>
    public BackendPlayer(AccountId accountId,
                            string displayName,
                            DeckConfig deckConfig,
                            ItemId avatarId,
                            int avatarLevel,
                            int score,
                            int seed,
                            int shuffleVersion,
                            AIType ai,
                            int handicap,
                            int league,
                            int skillPoints,
                            int gamesWon,
                            int gamesLost)
    {
        // Status and Outcome are not taken from arguments: a player built here starts as Unknown
        // with no outcome, while the parameterless constructor leaves them at Active and Won, the
        // first enum members.
        AccountId = accountId;
        DisplayName = displayName;
        DeckConfig = deckConfig;
        AvatarId = avatarId;
        AvatarLevel = avatarLevel;
        Outcome = OutcomeType.None;
        Status = StatusType.Unknown;
        Seed = seed;
        ShuffleVersion = shuffleVersion;
        AI = ai;
        Handicap = handicap;
        League = league;
        SkillPoints = skillPoints;
        GamesWon = gamesWon;
        GamesLost = gamesLost;
    }

#endregion Public Methods

#region IValidatable

    /// <summary>
    /// <see cref="IValidatable.Valid"/>
    /// </summary>
    public bool Valid()
    {
        // A null DeckConfig passes, so a player can be valid before a deck is chosen; AvatarLevel
        // must lie inside the AvatarData range inclusive. The assert logs a failure but does not
        // stop the method, so callers still get false.
        bool valid = (null != AccountId &&
                      !string.IsNullOrEmpty(DisplayName) &&
                      (null == DeckConfig || ((IValidatable)DeckConfig).Valid()) &&
                      !AvatarId.IsEmpty &&
                      (AvatarLevel >= AvatarData.MinLevel && AvatarLevel <= AvatarData.MaxLevel));
        Debug.Assert(valid);
        return valid;
    }

#endregion // IValidatable

#region ICloneable

    public BackendPlayer Clone()
    {
        // Status and Outcome are copied along with the other fields.
        BackendPlayer clone = new BackendPlayer
        {
            AccountId = AccountId,
            Status = Status,
            Outcome = Outcome,
            DisplayName = DisplayName,
            DeckConfig = DeckConfig.SafeClone<DeckConfig>(),
            AvatarId = AvatarId,
            AvatarLevel = AvatarLevel,
            PlayerColor = PlayerColor,
            PlayerUIColor = PlayerUIColor,
            Redeemed = Redeemed,
            Seed = Seed,
            ShuffleVersion = ShuffleVersion,
            AI = AI,
            Handicap = Handicap,
            League = League,
            SkillPoints = SkillPoints,
            GamesWon = GamesWon,
            GamesLost = GamesLost
        };

        return clone;
    }

#endregion ICloneable

#region IEncodable

    /// <summary>
    /// <see cref="IEncodable.Encode"/>
    /// </summary>
    public void Encode(NetworkEncoder encoder)
    {
        // The version marker is written first, ahead of all fields, so Decode can read it before
        // anything else.
        encoder.WriteVersion(this);

        encoder.Write("account_id", AccountId.ToString());
        encoder.Write("display_name", DisplayName);
        encoder.Write("deck_config", DeckConfig);
        encoder.Write("avatar", AvatarId.ToString());
        encoder.Write("level", AvatarLevel);
        // Status and outcome go out lowercased, e.g. Waiting becomes "waiting"; Decode parses them
        // ignoring case, so the round trip holds.
        encoder.Write("status", Status.ToString().ToLower());
        encoder.Write("outcome", Outcome.ToString().ToLower());
        encoder.Write("redeemed", Redeemed);
        encoder.Write("seed", Seed);
        encoder.Write("shuffle_version", ShuffleVersion);
        encoder.Write("ai", AI.ToString());
        encoder.Write("handicap", Handicap);
        encoder.Write("league", League);
        encoder.Write("skill", SkillPoints);
        encoder.Write("won", GamesWon);
        encoder.Write("lost", GamesLost);
    }
	
#endregion

#region IDecodable

    /// <summary>
    /// <see cref="IDecodable.Decode"/>
    /// </summary>
    public void Decode(NetworkDecoder decoder)
	{
		// Any version other than 1 leaves every field as it was and only clamps AvatarLevel below.
		int version = decoder.ReadVersion();

        if (version == 1)
		{
			AccountId = new AccountId(decoder.ReadString("account_id"));
			DisplayName = decoder.ReadString("display_name");
            if (AccountId != null &&
                !string.IsNullOrEmpty(AccountId.ToString()) &&
                AccountId == GameSession.LocalAccountId)
            {
                // hotfix for the case where we haven't updated our display name on the backend (get error since it's verson 1)
                DisplayName = GameSession.Profile.Backend.DisplayName;
            }

            DeckConfig = decoder.Read<DeckConfig>("deck_config");
			AvatarId = new ItemId(decoder.ReadString("avatar"));
			AvatarLevel = decoder.ReadInt("level");
			
			// A null string keeps the current value; an unrecognised name makes Enum.Parse throw,
			// aborting the rest of the decode.
			var statusString = decoder.ReadString("status");
			if(statusString != null)
				Status = (StatusType)System.Enum.Parse(typeof(StatusType), statusString, true);
			
			var outcomeString = decoder.ReadString("outcome");
			if(outcomeString != null)
				Outcome = (OutcomeType)System.Enum.Parse(typeof(OutcomeType), outcomeString, true);
			
			Redeemed = decoder.ReadBool("redeemed");
			Seed = decoder.ReadInt("seed");
			ShuffleVersion = decoder.ReadInt("shuffle_version");
			var ai = decoder.ReadString("ai");
			if(ai != null)
				AI = (AIType)System.Enum.Parse(typeof(AIType), ai, true);
			
			Handicap = decoder.ReadInt("handicap");
            League = decoder.ReadInt("league");
            // Keeps League a valid index into the league list: if GetNumLeagues returned 5, a
            // stored 7 would become 4 and -3 would become 0.
            League = Mathf.Clamp(League, 0, LeagueInfo.GetNumLeagues() - 1);
            SkillPoints = decoder.ReadInt("skill");
			GamesWon = decoder.ReadInt("won");
			GamesLost = decoder.ReadInt("lost");
		}

        // Runs for every version, so even an unread record ends with a level inside the AvatarData
        // range, e.g. a level above MaxLevel becomes MaxLevel.
        AvatarLevel = Mathf.Clamp(AvatarLevel, AvatarData.MinLevel, AvatarData.MaxLevel);
    }
#endregion

#region IVersioned

	/// <summary>
	/// Reports version 1, the only version whose fields Decode reads.
	/// </summary>
	public bool IsVersioned(out int version)
	{
		version = 1;
		return true;
	}

#endregion

    public bool Playable()
    {
        // Stricter than Valid: the deck must exist and validate too; Valid's own assert fires
        // first when the basic fields fail.
        bool playable = ((IValidatable)this).Valid() && DeckConfig != null && ((IValidatable)DeckConfig).Valid();
        Debug.Assert(playable);
        return playable;
    }

    public override string ToString()
    {
        // League, SkillPoints, GamesWon and GamesLost are left out of this text; a null deck
        // prints as "<null>".
        return string.Format("BackendPlayer:\n\tAccountId = {0}\n\t" +
                             "DisplayName = {1}\n\t" +
                             "DeckConfig = {2}\n\t" +
                             "AvatarId = {3}\n\t" +
                             "AvatarLevel = {4}\n\t" +
                             "Status = {5}\n\t" +
                             "Outcome = {6}\n\t" +
                             "Redeemed = {7}\n\t" +
                             "Seed = {8}\n\t" +
                             "ShuffleVersion = {9}\n\t" +
                             "AI = {10}\n\t" +
                             "Handicap = {11}\n\t" +
                             "PlayerColor = {12}\n\t" +
                             "PlayerUIColor = {13}",
                             AccountId, DisplayName, DeckConfig == null ? "<null>" : DeckConfig.ToString(), AvatarId, AvatarLevel, Status, Outcome, Redeemed,
                             Seed, ShuffleVersion, AI, Handicap, PlayerColor, PlayerUIColor);
    }
}
