using UnityEngine;
using Xunit;

// The self-contained jobs: a random pirate name, the nickname check, the swear filter.
public class ServicesTests
{
	[Fact]
	public void RandomPirateNameIsAValidNickname()
	{
		string name = PirateNameGenerator.GenerateCompletelyRandomName(PirateNameGenerator.PirateSex.Unisex);
		Assert.False(string.IsNullOrEmpty(name));
		Assert.True(Util.IsValidNickname(name));
	}

	[Fact]
	public void NicknameCheckAcceptsAGoodNameAndRejectsBadOnes()
	{
		Assert.True(Util.IsValidNickname("Salty Sid"));
		Assert.False(Util.IsValidNickname("S"));
		Assert.False(Util.IsValidNickname("A-_-"));
	}

	[Fact]
	public void SwearFilterPiratizesAListedWord()
	{
		// The word lists come from the loaded strings; this test loads a one-word list.
		LocalizedTextSourceGroup group = ScriptableObject.CreateInstance<LocalizedTextSourceGroup>();
		group.files = new[] { new LocalizedTextSourceGroup.FileItem { Language = "eng", Locale = "usa",
			TextFile = new TextAsset("SWEAR_NOUN_COUNT = 1\nSWEAR_NOUN_000 = scoundrel\n") } };
		LocalizationManager.Instance.Merge(new[] { group });

		string result = new SwearFilter().Piratize("you scoundrels", 0);
		Assert.StartsWith("you ", result);
		Assert.DoesNotContain("scoundrel", result);
	}
}
