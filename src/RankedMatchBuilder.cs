/// <summary>
/// Ranked variant of the online builder. StartGame saves the choice, shows a searching prompt and
/// requests a ladder game. Real errors go to HandleGameCreationError. A pending match, or one where
/// it is the opponent's turn, shows a notice and returns to the games list.
/// </summary>
public class RankedMatchBuilder : OnlineMatchBuilder
{
	public RankedMatchBuilder()
    {}
	
	protected override void StartGame() 
	{
		base.StartGame();

		LoadingPrompt creatingGamePrompt = UI.Loading("Searching...", "Please wait while we find an opponent for you!");
	
		GameSession.CreateLadderGame(BackendGameType.DefaultAsync, (BackendGameError gameError) =>
		{
			creatingGamePrompt.Close();

			// NoMatch is treated like success here, so it reaches the pending and turn checks
			// instead of the error alerts.
			if (gameError.Reason != BackendGameError.ErrorReason.None && gameError.Reason != BackendGameError.ErrorReason.NoMatch)
			{
				HandleGameCreationError(gameError);
			}
			else
			{
				string titleTrouble = string.Empty;
				string messageTrouble = string.Empty;

				if (gameError.AwaitingGame)
				{
					titleTrouble = "Batten Down the Hatches!";
					messageTrouble = "We're finding a game for you. Check back later.";
				}
				else if (!((BackendGameResponseBase)gameError.Response).GameHeader.IsAccountTurnActive(GameSession.LocalAccountId))
				{
					titleTrouble = "Look at 'em go!";
					messageTrouble = "We found a game, but it is your opponent's turn!";
				}

				if (!string.IsNullOrEmpty(titleTrouble) && !string.IsNullOrEmpty(messageTrouble))
				{
					UI.Alert(titleTrouble, messageTrouble, () =>
					{
						ReturnToGamesList();
					});
				}
			}
		});
	}
}
