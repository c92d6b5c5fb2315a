/// <summary>
/// The social networks an account can be linked to. Each brand's abbreviation is the key its id is
/// sent and stored under.
/// </summary>
public static class SocialNetwork
{
	public enum Brand
	{
		Unknown,
		None = Unknown,
		DallaLio,
		[Abbreviation("fbid")]Facebook,
		[Abbreviation("gcid")]GameCenter,
		[Abbreviation("gpid")]GooglePlay,
		[Abbreviation("wlid")]WindowsLive
	}

	/// <summary>
	/// Requirements a contact list can be filtered on (SocialNetworkUtils.FilterContactsList).
	/// </summary>
	public enum ContactsFilterParameter
	{
		BackendHasValidPublicProfileInformation
	}
}
