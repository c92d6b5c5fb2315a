/*
 * Boots the game offline and waits, with a bound of 5000, until the home panel is showing with no
 * splash screen or modal prompt open. It then checks the loaded scene, the offline state and the
 * guest profile, which it reads through a non-public static property. Last, it checks that
 * clicking Crafting brings up an alert prompt.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The start: the host's scenes from the launch scene through Frontend to the home screen, offline.
public class BootTests
{
	[Fact]
	public void OfflineBootReachesHomeWithGuestProfile()
	{
		Play.Start("boot", 0);

		Assert.True(EngineHost.RunUntil(() => Singleton<AobPanelManager>.Instance != null && Singleton<AobPanelManager>.Instance.CurrentPanel is HomePanel
			&& UI.GetSplashScreen() == null && !ModalPrompt.AreThereCurrentlyOpenModalPrompts(), 5000));
		Assert.Equal("Frontend", Application.loadedLevelName);
		Assert.False(GameSession.IsConnectedToLiveBackend());
		// GetProperty gives null if Profile is renamed or made public, and GetValue then throws a
		// NullReferenceException.
		PlayerProfile profile = (PlayerProfile)typeof(GameSession).GetProperty("Profile", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		Assert.False(string.IsNullOrEmpty(profile.Backend.DisplayName));
		Assert.Equal(new ItemId("avatar.captain_biggs"), profile.Backend.AvatarId);
		Assert.Equal(1, profile.Backend.GetItemCount(new ItemId("faction.freebooters")));
		Assert.Contains("[HomePanel]", Commands.Run("screen"));

		Commands.Run("wait 1");
		Commands.Run("click Crafting");
		Assert.Contains("[AlertPrompt]", Commands.Run("screen"));
	}
}
