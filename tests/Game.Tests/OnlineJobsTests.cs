/*
 * Plays online flows between two accounts against one game server, which the class fixture starts
 * once for every test in the class together with account A's first start. Account B is a fresh
 * account: LoginB swaps Util's private device id for a new GUID around a Backend.Op session call,
 * then restores it. B's requests go through Backend.Op with B's session id and are awaited by
 * Call. A's requests go through GameSession and are awaited by Wait. Both helpers rely on Until,
 * which steps engine frames in real time until a callback's result arrives. The UI is driven and
 * read as text through Commands "click", "wait" and "screen", with helpers that first wait for
 * panels, rows and buttons to appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The online jobs between two accounts against the game-server stand-in on a free loopback port: account A is
// this program, started online from the start; account B is a second device's session through Backend.Op.
public class OnlineJobsTests : IClassFixture<OnlineJobsTests.Online>
{
	/// <summary>
	/// The stand-in and account A's start, shared by the tests.
	/// </summary>
	public sealed class Online : IDisposable
	{
		/// <summary>
		/// xUnit creates the fixture once per class, so all tests share this server and port, and
		/// accounts and games from earlier tests stay on the server.
		/// </summary>
		public readonly GameServer.Server Server = new GameServer.Server();
		public readonly int Port = Device.FreePort();

		public Online()
		{
			// The server must be listening before account A's device starts online against the
			// same port.
			Server.Start(Port, null);
			// keep is false here, which makes this account A's first start.
			Start(Port, false);
		}

		public void Dispose()
		{
			Server.Stop();
		}
	}

	/// <summary>
	/// This private static field holds the device id behind account A's session; LoginB swaps it
	/// out and back.
	/// </summary>
	static readonly FieldInfo s_deviceId = typeof(Util).GetField("m_deviceId", BindingFlags.NonPublic | BindingFlags.Static);
	readonly Online m_online;

	public OnlineJobsTests(Online online)
	{
		m_online = online;
		// Each test begins by reverting the panel flow, which drops any panels that an earlier
		// test left pushed.
		Singleton<AobPanelManager>.Instance.RevertFlow(false);
	}

	/// <summary>
	/// A start of account A's device (its first start unless kept), as a player who has seen the tutorials.
	/// </summary>
	static void Start(int port, bool keep)
	{
		Play.Online("online-jobs", port, keep);
		PlayerGameSettingsManager.Instance.Settings.MarkAllTutorialContentSeen();
	}

	static Panel Panel
	{
		// Returns null while no panel manager exists, so a wait on the panel type simply keeps
		// stepping.
		get { return Singleton<AobPanelManager>.Instance != null ? Singleton<AobPanelManager>.Instance.CurrentPanel : null; }
	}

	static bool Tap(string path)
	{
		// A click counts as done only when the command returns an empty string; any other output
		// makes Tap false.
		return Commands.Run("click " + path) == "";
	}

	static string Screen()
	{
		return Commands.Run("screen");
	}

	/// <summary>
	/// Runs frames until the condition holds; the game server answers in real time.
	/// </summary>
	static bool Until(Func<bool> condition, int seconds = 60)
	{
		// The deadline uses wall-clock time, default 60 seconds. A condition that already holds
		// returns true without stepping a frame.
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end)
			{
				return false;
			}
			// Each pass advances the engine by one frame, which lets coroutines and callbacks run.
			EngineHost.Step();
		}
		return true;
	}

	/// <summary>
	/// The request is started as a coroutine on CoroutineKeeper, and its callback stores the
	/// response. Because null means not yet answered, a null response fails the assert just as a
	/// timeout does, which is why T is limited to classes.
	/// </summary>
	static T Call<T>(Func<Action<T>, IEnumerator> request) where T : class
	{
		T result = null;
		CoroutineKeeper.Instance().StartCoroutine(request(response => result = response));
		Assert.True(Until(() => result != null));
		return result;
	}

	static T Wait<T>(Action<Action<T>> request) where T : class
	{
		T result = null;
		// Unlike Call, the request starts its own work, and a timeout fails with the current
		// screen as the message.
		request(response => result = response);
		Assert.True(Until(() => result != null), Screen());
		return result;
	}

	/// <summary>
	/// Account B: a new device's session.
	/// </summary>
	static BackendAuthResponse LoginB()
	{
		// Setting a new random 32-hex-digit id makes CreateSession create a new account. A's id is
		// put back before Success is checked, so A's own later calls keep using A's device.
		object mine = s_deviceId.GetValue(null);
		s_deviceId.SetValue(null, new DeviceId(Guid.NewGuid().ToString("N")));
		BackendAuthResponse auth = Call<BackendAuthResponse>(done => Backend.Op.CreateSession(SocialNetwork.Brand.None, null, null, null, false, done));
		s_deviceId.SetValue(null, mine);
		Assert.True(auth.Success);
		return auth;
	}

	static BackendPlayer Player(BackendAuthResponse b)
	{
		return Player(b.AccountId, b.Profile.DisplayName);
	}

	static BackendPlayer Player(AccountId id, string name)
	{
		// B plays with A's current deck config and a fixed avatar; the other arguments are passed
		// as given.
		return new BackendPlayer(id, name, GameSession.CreateBackendPlayerFromProfile().DeckConfig, new ItemId("avatar.captain_biggs"), 1, 0, 0, BackendGameHeader.BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION, BackendPlayer.AIType.None, 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// A ranked game: A asks and waits, B asks, is matched and creates it; B's turn first.
	/// </summary>
	static BackendGameResponse Ranked(BackendAuthResponse b)
	{
		// A must be queued first (AwaitingGame) so that B's search finds A. B then creates the
		// game on a random playable map.
		Assert.True(Wait<BackendGameError>(done => GameSession.CreateLadderGame(BackendGameType.DefaultAsync, done)).AwaitingGame);
		BackendLadderMatch match = Call<BackendLadderMatch>(done => Backend.Op.FindLadderMatch(Player(b), BackendGameType.DefaultAsync, b.SessionId, false, done));
		Assert.True(match.Found);
		MapId map = SceneLoader.GetRandomPlayable();
		return Call<BackendGameResponse>(done => Backend.Op.CreateGame(match.LadderRequests, map, 12, new GameDefinition(12, map, new GameId(string.Empty), -1, null), new BackendAchievementProgress(), b.SessionId, false, done));
	}

	/// <summary>
	/// The game as B's client keeps it, with one more (empty) turn, sent as B.
	/// </summary>
	static BackendGameResponse Turn(BackendGameResponse game, BackendAuthResponse b)
	{
		GameDefinition definition = new GameDefinition(game.Blob);
		// A game with no turns gets an empty turn for player 0 first, so that the turn count lines
		// up with the turn order.
		if (definition.Turns.Count == 0)
		{
			definition.Turns.Add(TurnDefinition.CreateEmptyTurn(0, 0));
		}
		// The player comes from the new turn's number; for example, with 2 turns already stored
		// the new turn is number 2 and goes to player 1.
		definition.Turns.Add(TurnDefinition.CreateEmptyTurn(GameMode.CurrentPlayerIndexFromTurnNumber(definition.Turns.Count, 2), 0));
		return Call<BackendGameResponse>(done => Backend.Op.UpdateGame(definition, game.GameHeader, Player(b), BackendGameStatus.Open, new BackendAchievementProgress(), b.SessionId, false, done));
	}

	static GameManager Match
	{
		get { return Singleton<GameManager>.Instance; }
	}

	/// <summary>
	/// Plays A's turn on the map as a player does once it can: end turn and confirm, then the waiting state.
	/// </summary>
	static void EndTurn()
	{
		// Submitting is attempted only on A's own turn once no actions are running. After the
		// confirm, the mode must reach the online waiting state.
		Assert.True(Until(() => Match != null && Match.Mode != null && Match.Mode.CurrentGameState is HumanTurn && !Match.Mode.CurrentGameState.PerformingActions()), Screen());
		TapEach("SubmitTurn", "Alert2ButtonPrompt(Clone)/Confirm");
		Assert.True(Until(() => Match.Mode.CurrentGameState is OnlineWaitingState), Screen());
	}

	static BackendGames GameListA()
	{
		return Call<BackendGames>(done => GameSession.GetGameList(false, false, done));
	}

	static string PathOf(Transform transform)
	{
		// Builds the full slash-separated hierarchy path that click commands take.
		return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
	}

	/// <summary>
	/// Taps the row of the games list that shows the text (and the status) until its menu opens, then the menu's button.
	/// </summary>
	static void TapRow(string text, string button = null, string status = null)
	{
		Assert.True(Until(() => Panel is GameListPanel));
		// Each attempt either finds the row menu already open or taps a row whose labels match the
		// text (and the status, if given). A tap counts only if the following "wait 1" returns
		// "!", and attempts repeat until the menu exists.
		Assert.True(Until(() => Panel.GetComponentInChildren<GameListDropMenu>() != null || Panel.GetComponentsInChildren<GameVisual>().Any(row => row.GetComponentsInChildren<UILabel>().Any(label => label.text == text) && (status == null || row.GetComponentsInChildren<UILabel>().Any(label => label.text == status)) && Tap(PathOf(row.transform)) && Commands.Run("wait 1") == "!")), text + " in " + Screen());
		// Menu buttons are found by a name ending in " - " followed by the button text.
		Assert.True(button == null || Panel.GetComponentsInChildren<Transform>().Any(item => item.name.EndsWith(" - " + button) && Tap(PathOf(item))), button + " in " + Screen());
	}

	/// <summary>
	/// Taps each object a second after it shows.
	/// </summary>
	static void TapEach(params string[] paths)
	{
		foreach (string path in paths)
		{
			// An object counts as shown once "/path" appears in the screen dump; the tap comes one
			// second later.
			Assert.True(Until(() => Screen().Contains("/" + path)), path + " in " + Screen());
			Commands.Run("wait 1");
			Assert.True(Tap(path));
		}
	}

	[Fact]
	public void GamesListShowsRowsAndItsRefreshLoopPicksUpTheOtherAccountsChallenge()
	{
		BackendAuthResponse b = LoginB();
		Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_List);
		BackendPlayer a = GameSession.CreateBackendPlayerFromProfile();
		// B challenges A, and A's list must show it through its own refresh, with no call from A.
		Assert.True(Call<BackendImpl.CreateChallengeResponse>(done => Backend.Op.CreateChallenge(a, Player(b), BackendGameType.DefaultAsync, false, b.SessionId, false, done)).Created);
		TapRow(b.Profile.DisplayName);
		Assert.True(Until(() => Screen().Contains("\"Accept\"") && Screen().Contains("\"Decline\"")));
		Assert.Contains("CHALLENGE!", Screen());
	}

	[Fact]
	public void RankedMatchWaitsIsMatchedTakesTurnsNudgesEndsInSurrenderAndReplaysFromTheList()
	{
		BackendAuthResponse b = LoginB();
		Assert.True(Wait<BackendGameError>(done => GameSession.CreateLadderGame(BackendGameType.DefaultAsync, done)).AwaitingGame);
		BackendGameHeader waiting = GameListA().GamesInProgress.Single(game => game.GameStatus == BackendGameStatus.WaitingForRankedMatch);
		// The waiting request is looked up by its WaitingForRankedMatch status and removed by its
		// game id.
		Assert.True(Wait<BackendRemoveLadderMatchResponse>(done => GameSession.RemoveLadderRequest(new LadderRequestId(waiting.GameId.ToString()), done)).Removed);

		// With A's request gone, B's search finds no one.
		Assert.False(Call<BackendLadderMatch>(done => Backend.Op.FindLadderMatch(Player(b), BackendGameType.DefaultAsync, b.SessionId, false, done)).Found);
		// After B's unmatched search, A's new request returns no error reason, and A enters a game
		// in which it plays the turn below.
		Assert.Equal(BackendGameError.ErrorReason.None, Wait<BackendGameError>(done => GameSession.CreateLadderGame(BackendGameType.DefaultAsync, done)).Reason);
		EndTurn();
		GameId id = Match.Mode.Header.GameId;
		BackendGameResponse gameB = Call<BackendGameResponse>(done => Backend.Op.GetGame(b.SessionId, id, DateTimeOffset.MinValue, false, done));
		// B raises its own score to 3 before sending its turn, so the header change travels with
		// that turn.
		gameB.GameHeader.MutableValues[b.AccountId].Score = 3;
		BackendGameResponse turnB = Turn(gameB, b);
		Assert.True(turnB.Success);
		// A second turn in a row from B is refused.
		Assert.False(Turn(turnB, b).Success);
		EndTurn();
		Assert.Equal(4, Match.Mode.Game.Turns.Count);
		// The header the games list shows during A's turn keeps the scores before it: B's 3.
		Assert.Equal(3, Call<BackendGameResponse>(done => Backend.Op.GetGame(GameSession.SessionId, id, DateTimeOffset.MinValue, false, done)).GameHeader.PreviousMutableValues[b.AccountId].Score);
		Assert.True(Wait<BackendImpl.NudgeOpponentResponse>(done => GameSession.NudgeOpponent(Player(b), done)).Nudged);

		// B's surrender ends the game for A. A's victory screen shows it without a back button,
		// and a later surrender by A fails.
		Assert.True(Call<BackendGameResponse>(done => Backend.Op.SurrenderGame(id, new BackendAchievementProgress(), b.SessionId, false, done)).Success);
		Assert.True(Until(() => Panel is VictoryScreen && Screen().Contains("Surrendered!")), Screen());
		Assert.DoesNotContain("Back Button", Screen());
		Assert.False(Wait<BackendGameResponse>(done => GameSession.SurrenderGame(id, new BackendAchievementProgress(), done)).Success);
		TapEach("Buttons/Home");
		// Opening the finished game from the list shows the same victory screen again.
		TapRow(b.Profile.DisplayName, "View");
		Assert.True(Until(() => Panel is VictoryScreen && Screen().Contains("Surrendered!")));
		TapEach("Buttons/Home");
		Assert.True(Until(() => Panel is GameListPanel));
		// With a game waiting for A, the victory screen's Next Game goes into it.
		GameId next = Turn(Ranked(b), b).GameHeader.GameId;
		GameListA();
		// The status filter picks the finished game's row over the new game's row with the same
		// name.
		TapRow(b.Profile.DisplayName, "View", "WINNER!");
		TapEach("Buttons/Next");
		Assert.True(Until(() => Match != null && Match.Mode != null && Match.Mode.Header.GameId == next), Screen());
		// Leaving the match through its menu returns to the games list.
		TapEach("MenuButton(Clone)", "MenuPanel(Clone)/Exit");
		Assert.True(Until(() => Panel is GameListPanel));
	}

	[Fact]
	public void RematchChallengeIsAcceptedAnotherDeclinedAndTheFriendsListEndsInTheGamesPrompt()
	{
		BackendAuthResponse b = LoginB();
		BackendGameResponse game = Ranked(b);
		Call<BackendGameResponse>(done => Backend.Op.SurrenderGame(game.GameHeader.GameId, new BackendAchievementProgress(), b.SessionId, false, done));
		// A challenge to an account that does not exist comes back with reason Unknown.
		Assert.Equal(BackendGameError.ErrorReason.Unknown, Wait<BackendGameError>(done => GameSession.CreateChallenge(Player(new AccountId("nobody"), "Nobody"), BackendGameType.DefaultAsync, false, done)).Reason);

		// The rematch challenge runs twice: B accepts the first and declines the second.
		for (int answer = 0; answer < 2; answer++)
		{
			Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_List);
			TapRow(b.Profile.DisplayName, "Challenge", "WINNER!");
			// The challenge is sent by stepping through the avatar selection and the rap sheet.
			TapEach("Avatars_Select(Clone)/Next", "AvatarRapSheetVisual(Clone)/Next");
			Assert.True(Until(() => Panel is GameListPanel && Screen().Contains("CHALLENGE!")));
			// Single makes the test fail unless B sees exactly one challenge.
			BackendChallenge challenge = Call<BackendGames>(done => Backend.Op.GetGameList(b.SessionId, false, false, done)).Challenges.Single();
			if (answer == 0)
			{
				BackendGameResponse accepted = Call<BackendGameResponse>(done => Backend.Op.AcceptChallenge(challenge.ChallengeId, Player(b), game.GameHeader.MapId, 12, new GameDefinition(12, game.GameHeader.MapId, new GameId(string.Empty), -1, null), new BackendAchievementProgress(), b.SessionId, false, done));
				Assert.Equal("OK", accepted.Outcome);
				// A game started from an accepted challenge is not ranked.
				Assert.False(accepted.GameHeader.IsRankedMatch);
			}
			else
			{
				Assert.True(Call<BackendDeclineChallengeResponse>(done => Backend.Op.DeclineChallenge(challenge.ChallengeId, b.SessionId, false, done)).Declined);
			}
			Singleton<AobPanelManager>.Instance.RevertFlow(false);
		}
		// Neither answer may leave a pending challenge with B in A's list.
		Assert.DoesNotContain(GameListA().GamesInProgress, header => header.PendingChallenge && header.Players.ContainsKey(b.AccountId));

		Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_New);
		// The friends flow ends at the social network login, and the Facebook login failure is
		// then dismissed.
		TapEach("Games_New(Clone)/Friends", "Alert2ButtonPrompt(Clone)/Confirm", "SocialNetworkSelector(Clone)/Facebook");
		Assert.True(Until(() => Screen().Contains("Facebook login failed!")));
		TapEach("AlertPrompt(Clone)/OK");
	}

	[Fact]
	public void LeaderboardShowsTheServersScoresAfterAFinishedGame()
	{
		BackendAuthResponse b = LoginB();
		BackendGameResponse game = Ranked(b);
		Call<BackendGameResponse>(done => Backend.Op.SurrenderGame(game.GameHeader.GameId, new BackendAchievementProgress(), b.SessionId, false, done));
		BackendLeaderboard board = Wait<BackendLeaderboard>(done => GameSession.GetLeaderboard(done));
		BackendLeaderboard.Player mine = board.Players.Single(player => player.PlayerId == GameSession.LocalAccountId);
		// A earlier test's games also count toward A's totals, so only the lower bounds and the
		// top rank are checked for A. B is new, so its losses are exactly 1.
		Assert.True(mine.Wins > 0 && mine.SkillPoints > 0 && mine.Rank == 1);
		Assert.Equal(1, board.Players.Single(player => player.PlayerId == b.AccountId).Losses);
		TapEach("Leaderboards");
		Assert.True(Until(() => Panel is LeaderboardPanel && Screen().Contains(b.Profile.DisplayName)));
		Assert.Contains("\"0 - 1\"", Screen());
	}

	[Fact]
	public void AchievementEarnedInAPlayedTurnIsRewardedAndShownInThePanel()
	{
		BackendAuthResponse b = LoginB();
		Assert.False(Call<BackendLadderMatch>(done => Backend.Op.FindLadderMatch(Player(b), BackendGameType.DefaultAsync, b.SessionId, false, done)).Found);
		// The seed is fixed before the game is created so that random draws made from here on
		// repeat from run to run.
		UnityEngine.Random.seed = 1;
		Assert.Equal(BackendGameError.ErrorReason.None, Wait<BackendGameError>(done => GameSession.CreateLadderGame(BackendGameType.DefaultAsync, done)).Reason);
		Play.AwaitTurn();
		// Reads the first number shown after Gold on the screen.
		Func<int> gold = () => int.Parse(Regex.Match(Screen(), "Gold \"(\\d+)\"").Groups[1].Value);
		int before = gold();
		// A sloop set sail from the harbor and onto a victory point in its first turn.
		Play.Run("click " + Singleton<UIManager>.Instance.CardDockUI.GetComponentsInChildren<Card>().First(card => card.Info.GetDisplayName() == "Zephyr").name, "tap 1 3", "wait 2", "tap 1 3", "tap 3 4", "wait 2");
		EndTurn();
		// The 25 gold reward arriving and no progress left unreported both show that the
		// achievement reached the server.
		Assert.True(Until(() => gold() == before + 25), Screen());
		Assert.Empty(GameSession.Achievements.UnreportedProgress);
		// The toast shows once the game is back in the frontend, whose loop shows what was earned.
		TapEach("OnlineTurnEnd(Clone)/Menu");
		Assert.True(Until(() => Screen().Contains("[AchievementNotificationWindow]")), Screen());
		Assert.Contains("\"Sloop Race\"" + Environment.NewLine + "  \"25\"", Screen());
		// The achievement's progress is 100, which the panel shows as a full slider (1f).
		Assert.Equal(100, GameSession.Achievements.GetProgress("SLOOP_RACE"));
		Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Profile_Achievements);
		Assert.True(Until(() => Panel is AchievementsPanel));
		AchievementVisual row = Panel.GetComponentsInChildren<AchievementVisual>().Single(visual => visual.NameLabel.text == "Sloop Race");
		Assert.Equal(1f, row.ProgressSlider.sliderValue);
	}

	[Fact]
	public void PushNotificationArrivingSendsClearNotificationsToTheServer()
	{
		List<string> errors = new List<string>();
		// Every message that is not a plain Log is collected during the two seconds after the
		// notification arrives. The callback is removed afterwards.
		Application.RegisterLogCallback((text, trace, type) => { if (type != LogType.Log) errors.Add(text); });
		GameSession.ReceiveRemoteNotification(new Dictionary<string, object>());
		Commands.Run("wait 2");
		Application.RegisterLogCallback(null);
		Assert.True(GameSession.IsConnectedToLiveBackend());
		Assert.DoesNotContain(errors, text => text.Contains("ClearNotifications"));
	}

	[Fact]
	public void DeckConfigIsSavedToTheServerAndReadBackOnTheNextStart()
	{
		AvatarDefinition avatar = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindById(GameSession.CreateBackendPlayerFromProfile().AvatarId);
		// The deck takes the avatar's preferred ships at 4 copies each and its preferred curses at
		// 5 copies each, marked Customized.
		DeckConfig deck = new DeckConfig(avatar.Deck.ItemId, avatar.ShipPreferences.Select(card => new DeckConfig.CardConfig(card.Id, 4)).Concat(avatar.CursePreferences.Select(card => new DeckConfig.CardConfig(card.Id, 5))).ToList());
		deck.Type = DeckConfig.ConfigType.Customized;
		BackendImpl.UpdateDeckConfigResponse saved = Wait<BackendImpl.UpdateDeckConfigResponse>(done => GameSession.UpdateDeckConfig(avatar, deck, done));
		Assert.True(saved.ProfileUpdated, saved.Reason);
		// Deleting the cached profile means the next start must read the deck back from the
		// server.
		DiskCache.DeleteCacheFile<PlayerProfile>(GameSession.LocalAccountId, DiskCache.Category.NotRetainedAfterUpdate);
		// keep is true, so this is a second start of the same device.
		Start(m_online.Port, true);
		Assert.True(Until(() => deck.Equals(GameSession.CreateBackendPlayerFromProfile().DeckConfig)));
	}
}
