using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The frontend jobs from the start against the game-server stand-in (in this process, on a free port), through
// the game's own panels and GameSession calls; devices one after another, each with its own data folder.
public class FrontendJobsTests : IDisposable
{
	readonly GameServer.Server m_server = new GameServer.Server();
	readonly int m_port = Device.FreePort();

	public FrontendJobsTests()
	{
		m_server.Start(m_port, null);
	}

	public void Dispose()
	{
		m_server.Stop();
	}

	void Online(string device, bool keep = false, string name = null)
	{
		Play.Online(device, m_port, keep, name);
	}

	/// <summary>
	/// Frames at the pace of the stand-in's answers, until the condition holds.
	/// </summary>
	static bool Until(Func<bool> condition)
	{
		for (int i = 0; i < 3000; i++)
		{
			if (condition())
			{
				return true;
			}
			EngineHost.Step();
		}
		return false;
	}

	/// <summary>
	/// Taps each object (path end or button label) once it is on screen.
	/// </summary>
	static void Click(params string[] paths)
	{
		foreach (string path in paths)
		{
			Assert.True(Until(() => Commands.Run("click " + path) == ""), "no " + path + " in:\n" + Commands.Run("screen"));
		}
	}

	/// <summary>
	/// Taps, then waits for the text on screen and returns the screen.
	/// </summary>
	static string Shows(string text, params string[] paths)
	{
		Click(paths);
		string screen = null;
		Assert.True(Until(() => (screen = Commands.Run("screen")).Contains(text)), "no \"" + text + "\" in:\n" + screen);
		return screen;
	}

	/// <summary>
	/// Taps the alert's OK and waits for it to go.
	/// </summary>
	static void Dismiss()
	{
		Click("AlertPrompt(Clone)/OK");
		Assert.True(Until(() => !Commands.Run("screen").Contains("[AlertPrompt]")));
	}

	/// <summary>
	/// The store's first visit: its one-time offer bought, then its home page.
	/// </summary>
	static void PastStoreOffer()
	{
		Shows("Welcome Booster", "HomePanel(Clone)/Store", "AlertPrompt(Clone)/OK");
		Shows("Lady Luck brings ye", "MetroElement_Chance(Clone)", "Confirm");
		Shows("Great Kraken", "Salebration(Clone)/OK");
		Shows("Gold and Gems", "AlertPrompt(Clone)/OK");
	}

	[Fact]
	public void StoreSellsForGoldAndGemsAndRefusesWhatCannotBeBought()
	{
		Online("store");
		PastStoreOffer();
		Shows("Gold \"440\"", "Zephyr", "MetroElement_Card(Clone)", "PurchaseCostTypeSelector(Clone)/Gold", "Confirm");
		Shows("Gems \"15\"", "Salebration(Clone)/OK", "MetroElement_Card(Clone)", "PurchaseCostTypeSelector(Clone)/Gems", "Confirm");
		Shows("You don't have enough gold", "Salebration(Clone)/OK", "Back Button", "Freebooters Booster#2");
		Dismiss();
		Shows("You do not meet the prerequisites", "Man-O-War", "MetroElement_Card(Clone)", "PurchaseCostTypeSelector(Clone)/Gold");
		Dismiss();
		// Real money: the currency page lists the gem pack, and buying it ends unpaid in the game's failure prompts.
		Shows("Hold tight", "Back Button", "Gold and Gems", "MetroElement_Currency(Clone)");
		Shows("resolved", "AlertPrompt(Clone)/OK");
		string unpaid = Shows("No money was charged", "AlertPrompt(Clone)/OK");
		Assert.Contains("Gold \"440\"", unpaid);
		Assert.Contains("Gems \"15\"", unpaid);
		// A purchase that failed after payment leaves its flag; the next start hands the store's receipts in and clears it.
		InAppPurchaseFailureHelper.SetInAppPurchaseFailureState(true);
		Online("store", true);
		Assert.True(Until(() => !InAppPurchaseFailureHelper.GetInAppPurchaseFailureState()));
	}

	[Fact]
	public void CraftingOpensAfterAGameWithItsStarterPackAndCraftsARecipe()
	{
		Online("craft-a");
		Shows("1 game to unlock", "HomePanel(Clone)/Crafting");
		// One ranked game: A waits on the ladder, B is matched and surrenders.
		BackendGameError waiting = null;
		GameSession.CreateLadderGame(BackendGameType.DefaultAsync, error => waiting = error);
		Assert.True(Until(() => waiting != null));
		Online("craft-b");
		GameSession.CreateLadderGame(BackendGameType.DefaultAsync, error => { });
		Assert.True(Until(() => GameSession.GameList.Count > 0));
		BackendGameResponse surrendered = null;
		GameSession.SurrenderGame(GameSession.GameList[0].GameId, new BackendAchievementProgress(), response => surrendered = response);
		Assert.True(Until(() => surrendered != null && surrendered.Success));
		Online("craft-b", true);
		Shows("+1 Keelhauler", "HomePanel(Clone)/Crafting", "AlertPrompt(Clone)/OK");
		// The recipe's three cards dragged into the slots.
		Click("Salebration(Clone)/OK");
		Play.Run("wait 1", "drag Grid/DragDropCarouselDeck0000 InPlay", "drag Grid/DragDropCarouselDeck0001 InPlay", "drag Grid/DragDropCarouselDeck0002 InPlay");
		Shows("Man-O-War for 25 gold?", "CraftPanel(Clone)/Craft");
		Assert.Contains("-25 Gold", Shows("+1 Man-O-War", "Confirm"));
	}

	void Redeem(string code, string answer)
	{
		Commands.Run("type CouponCodeRedeem(Clone)/Code " + code);
		Shows(answer, "CouponCodeRedeem(Clone)/Redeem");
		if (answer.StartsWith("+"))
		{
			Click("Salebration(Clone)/OK");
		}
		else
		{
			Dismiss();
		}
	}

	[Fact]
	public void CouponsGrantTheirItemsOrAreRefusedWithTheirReason()
	{
		Online("coupon-a");
		PastStoreOffer();
		Click("MetroElement_Coupon(Clone)");
		Redeem("NOPE", "makes no sense");
		Redeem("AHOY", "+100 Gold");
		Redeem("AHOY", "already redeemed");
		Redeem("OLDBOOTY", "too late");
		Redeem("ONLYONE", "+5 Gems");
		Online("coupon-b");
		Singleton<AobPanelManager>.Instance.CreateAndPushOnlineFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.CouponCodeRedeem);
		Redeem("ONLYONE", "hijacked");
	}

	void Rename(string name, string answer)
	{
		Commands.Run("type ProfileSettings(Clone)/Name " + new string('\b', 30) + name);
		Shows(answer, "ProfileSettings(Clone)/Save");
	}

	[Fact]
	public void NamesPassTheNicknameCheckAndTheSwearFilterToTheServer()
	{
		Online("profile", name: "Calico Jack");
		Shows("Calico Jack", "HomePanel(Clone)/Options", "Options(Clone)/Profile");
		Rename("S", "Names must be 2 to 20 characters.");
		Dismiss();
		Rename("Salty Bastard", "Keep it clean");
		Dismiss();
		Rename("Salty Sid", "\"Salty Sid\"");
		Assert.True(Until(() => !ModalPrompt.AreThereCurrentlyOpenModalPrompts()), Commands.Run("screen"));
		Assert.DoesNotContain("\"Salty Sid\"", Shows("ProfileSettings(Clone)", "ProfileSettings(Clone)/Random"));
		Online("profile", true);
		Shows("\"Salty Sid\"", "HomePanel(Clone)/Options", "Options(Clone)/Profile");
	}

	[Fact]
	public void SettingsAreKeptAcrossARestartAndTheLinksOpen()
	{
		Online("settings");
		Click("HomePanel(Clone)/Options", "Options(Clone)/Settings", "Replays/Yes");
		Commands.Run("type Volume/Music 0.25");
		Online("settings", true);
		string screen = Shows("Replays/Yes \"Yes\" [x]", "HomePanel(Clone)/Options", "Options(Clone)/Settings");
		Assert.Contains("Volume/Music 0.25", screen);
		Click("Back Button", "Options(Clone)/Forums", "Options(Clone)/Credits");
		Assert.Equal(new[] { OnlineDefines.UriAoBForum, OnlineDefines.UriCreditsPage }, Application.OpenedURLs);
	}

	[Fact]
	public void HelpShowsItsBasicsTopicsLegendAndLeagues()
	{
		Online("help");
		Click("HomePanel(Clone)/Options", "Options(Clone)/Help");
		Shows("Previous", "Help(Clone)/GameBasics", "TutorialOverlays(Clone)/Next");
		Assert.Equal("behind a prompt at UI Root/Camera/PromptAnchor/TutorialOverlays(Clone)", Commands.Run("click Help(Clone)/HowToPlay"));
		Shows("Select a ship", "Help(Clone)/HowToPlay", "Moving and fighting with ships");
		Shows("Top corner", "Back Button", "Back Button", "Help(Clone)/CardLegend");
		Shows("skill points", "Back Button", "Help(Clone)/LeagueHelp");
		Shows("play the tutorial", "Back Button", "Help(Clone)/Tutorial");
		Click("Cancel", "Help(Clone)/Forums");
		Assert.Equal(OnlineDefines.UriAoBForum, Application.OpenedURLs.Single());
	}

	[Fact]
	public void NewsIsCheckedAndShownFresh()
	{
		Online("news");
		Assert.True(Until(() => !string.IsNullOrEmpty(NewsManager.Instance.News.LastViewedNewsETag)));
		Click("HomePanel(Clone)/News");
		Assert.StartsWith(OnlineDefines.UriAoBNewsPage + "?cachebuster=", EtceteraAndroid.Shown.Last());
		Click("NewsPanel(Clone)/Close");
		Assert.True(Until(() => Play.Current is HomePanel));
	}

	[Fact]
	public void SocialLogInsFailAndADeviceLinksByCode()
	{
		Online("link-a", name: "Anne Bonny");
		Click("HomePanel(Clone)/Options", "Options(Clone)/Profile", "ProfileSettings(Clone)/Social");
		Shows("Facebook login failed!", "Facebook/Login");
		Dismiss();
		Click("GooglePlay/Login");
		Assert.DoesNotContain("[AlertPrompt]", Play.Run("wait 2", "screen"));
		string code = Regex.Match(Shows("Enter this code", "LinkDevice", "LinkADevice(Clone)/GetCode"), "\"(\\d{9})\"").Groups[1].Value;

		// B links to A's account by A's code; a wrong code is refused.
		Online("link-b");
		Click("HomePanel(Clone)/Options", "Options(Clone)/Profile", "ProfileSettings(Clone)/Social", "LinkDevice", "LinkADevice(Clone)/EnterCode");
		Commands.Run("type EnterCodePrompt(Clone)/Code 123456789");
		Shows("That code is not valid.", "EnterCodePrompt(Clone)/OK");
		Dismiss();
		Click("LinkADevice(Clone)/EnterCode");
		Commands.Run("type EnterCodePrompt(Clone)/Code " + new string('\b', 9) + code);
		Shows("Your device is linked.", "EnterCodePrompt(Clone)/OK");
		Dismiss();
		Shows("\"Anne Bonny\"", "Back Button", "Back Button");
	}

	[Fact]
	public void HomeScreenAsksForAReviewAfterAnOnlineWin()
	{
		Online("review");
		// The flag an online win sets; the next start's home screen asks.
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.AskForReview, true);
		PlayerGameSettingsManager.Instance.Save();
		Online("review", true);
		Assert.True(Until(() => (EtceteraAndroid.Shown.LastOrDefault() ?? "").StartsWith("Would you like to review ")));
	}
}
