using System.IO;
using Xunit;

// The online boot from the start, against the game-server stand-in on a free loopback port: two starts of one
// device, and the error paths the game handles.
public class OnlineBootTests
{
	const string DownloadOk = "click DownloadingPromptPrefab(Clone)/OK";

	[Fact]
	public void FirstStartCreatesAccountAndLoadsContentSecondResumes()
	{
		int port = Device.FreePort();
		GameServer.Server server = new GameServer.Server();
		server.Start(port, null);
		try
		{
			using (Device device = new Device("online-a", port))
			{
				string prompt = device.Run("wait 20\nscreen", "[DownloadingPrompt]");
				Assert.Contains("15KB total in 6 servings", prompt);
				Assert.DoesNotContain("LOADING_QUIP", prompt);
				string nick = device.Run(DownloadOk + "\nwait 20\nscreen", "[PlayerCreatedNickPanel]");
				Assert.Contains("Gold \"500\"", nick);
				Assert.Contains("[HomePanel]", device.Run("click PlayerCreatedNick(Clone)/OK\nwait 5\nscreen", "[HomePanel]"));
				// The content: the tutorial map of a new captain with the faction's ships.
				Assert.Contains("D1Ship_ManOWar", device.Run("click SinglePlayer\nwait 10\nscreen", "[Match]"));
				Assert.Contains("avatar_bloody_mary", File.ReadAllText(Path.Combine(device.Data, "Cache", "DiskCache", "NotRetainedAfterUpdate", "LocalAssetBundleManifest.json")));
			}

			using (Device device = new Device("online-a", port, false))
			{
				string home = device.Run("wait 20\nscreen", "[HomePanel]");
				Assert.DoesNotContain("[DownloadingPrompt]", home);
				Assert.DoesNotContain("[PlayerCreatedNickPanel]", home);
			}

			// The prompt's Cancel: the start goes on with what is cached, to the home screen.
			using (Device device = new Device("online-cancel", port))
			{
				Assert.Contains("DownloadingPromptPrefab(Clone)/Cancel \"Cancel\"", device.Run("wait 20\nscreen", "[DownloadingPrompt]"));
				device.Run("click DownloadingPromptPrefab(Clone)/Cancel\nwait 5", "Action=HomePanel");
			}

			// The settings come over TLS: a device that cannot verify the settings host stays offline.
			using (Device device = new Device("online-untrusting", port, trusting: false))
			{
				string home = device.Run("wait 20\nscreen", "[HomePanel]");
				Assert.DoesNotContain("[DownloadingPrompt]", home);
				Assert.Contains("Gold \"0\"", home);
			}
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void OutdatedAppIsToldAndGoesOffline()
	{
		int port = Device.FreePort();
		GameServer.Server server = new GameServer.Server();
		server.Start(port, null, OnlineDefines.ApplicationVersion.kVersionCurrent + ".1");
		try
		{
			using (Device device = new Device("online-old", port))
			{
				device.Run("wait 20\nscreen", "[DownloadingPrompt]");
				Assert.Contains("too olde", device.Run(DownloadOk + "\nwait 20\nscreen", "[AlertPrompt]"));
				string home = device.Run("click AlertPrompt(Clone)/OK\nwait 10\nscreen", "[HomePanel]");
				Assert.Contains("Gold \"0\"", home);
			}
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ForgottenSessionLogsInAgain()
	{
		int port = Device.FreePort();
		GameServer.Server server = new GameServer.Server();
		server.Start(port, null);
		try
		{
			using (Device device = new Device("online-session", port))
			{
				device.Run("wait 20\nscreen", "[DownloadingPrompt]");
				device.Run(DownloadOk + "\nwait 20\nscreen", "[PlayerCreatedNickPanel]");
				device.Run("click PlayerCreatedNick(Clone)/OK\nwait 5\nscreen", "[HomePanel]");
				server.ForgetSessions();
				string after = device.Run("wait 30\nscreen", "[HomePanel]");
				Assert.Contains("InvalidSessionOrPlayer", after);
				Assert.Contains("Gold \"500\"", after);
			}
		}
		finally
		{
			server.Stop();
		}
	}

	/// <summary>
	/// A session lost while a failed call's alert is open is told, and handled, once that alert is closed.
	/// </summary>
	[Fact]
	public void SessionLostDuringANetworkAlertIsHandledAfterIt()
	{
		Play.Boot("session-error");
		GameSession.SetSessionState(GameSession.SessionState.NetworkCallFailed, BackendError.BackendServerUnresponsive);
		Assert.True(Play.Until(() => ModalPrompt.AreThereCurrentlyOpenModalPrompts()));
		GameSession.EscalateSessionState(GameSession.SessionState.SessionInvalid, BackendError.InvalidSessionOrPlayer);
		Play.Click("AlertPrompt(Clone)/OK");
		Assert.True(Play.Until(() => Commands.Run("screen").Contains("logged out by the server")));
	}
}
