/*
 * Two coroutine helpers for the next-game button. One cycles the button every 10 seconds, showing
 * a checking state for 1 second and then next game or new game depending on whether active games
 * exist. The other fetches the next active game from the backend and launches it, or shows an
 * alert when there is no game or the fetch fails.
 */
using System.Collections;
using UnityEngine;

public static class NextGame
{
	public static void PretendToRefreshNextGameButton(NextGameButton button)
	{
		// Stopping the button's coroutines first keeps a single refresh loop running.
		button.StopAllCoroutines();
		button.StartCoroutine(PretendToRefreshNextGameButtonCoroutine(button));
	}

	static IEnumerator PretendToRefreshNextGameButtonCoroutine(NextGameButton button)
	{
		for (;;)
		{
			yield return new WaitForSeconds(10f);

			button.SetButtonState(NextGameButton.NextGameButtonState.Checking);
			yield return new WaitForSeconds(1f);

			bool useNextGameButton = GameSession.NumActiveGamesAvailable() > 0;

			button.SetButtonState(useNextGameButton ? NextGameButton.NextGameButtonState.NextGame : NextGameButton.NextGameButtonState.NewGame);
		}
	}

	public static void LaunchNextGame()
	{
		Singleton<GameManager>.Instance.StartCoroutine(LaunchNextGameCoroutine());
	}

	static IEnumerator LaunchNextGameCoroutine()
	{
		LoadingPrompt prompt = UI.Loading("title_loading", "desc_loadnextgame");

		BackendGameHeader header = GameSession.GetNextActiveGameAvailable();
		byte[] blob = null;

		// Without a header or a blob, execution falls through, and the loading prompt closes with
		// an alert.
		if (null != header)
		{
			yield return CoroutineKeeper.Instance().StartCoroutine(
				Backend.Op.GetGame(GameSession.SessionId, header.GameId, System.DateTimeOffset.MinValue, true,
				(BackendGameResponse response) =>
				{
					if (response.Success)
					{
						header = response.GameHeader;
						blob = response.Blob;
					}
				}));

			if (null != blob)
			{
				prompt.Close();
				// The header from the response replaces the cached one, and its ranked flag picks
				// the game mode.
				SceneLoader.LaunchGame(new GameDataBundle(blob, header, header.IsRankedMatch ? GameModeEnum.RankedMatch : GameModeEnum.FriendMatch));
				yield break;
			}
		}

		prompt.Close();
		UI.Alert("title_arrrg", "desc_nextgame");
	}
}
