/*
 * Accepts an existing online challenge, identified by the stored game header, when the match
 * starts. A loading prompt stays up until the backend answers.
 */
using System.Linq;

public class AcceptChallengeMatchBuilder : OnlineMatchBuilder
{
  private readonly BackendGameHeader m_header;

  //===================================================================================================================
  public AcceptChallengeMatchBuilder(BackendGameHeader header)
  {
    m_header = header;
  }

  //===================================================================================================================
  protected override void StartGame()
  {
    base.StartGame();

    LoadingPrompt loadingPrompt = UI.Loading("title_accepting", "desc_acceptchallenge");
    // The callback closes the loading prompt before anything else. A failure goes to
    // HandleGameCreationError. A challenge already declined shows an alert and returns to the
    // games list. A successful accept with no decline does nothing further here.
    GameSession.AcceptChallenge(m_header, (gameError, alreadyDeclined) =>
      {
        loadingPrompt.Close();
        if (gameError.Reason != BackendGameError.ErrorReason.None)
        {
          HandleGameCreationError(gameError); // Doesn't handle removing game from the list, so do that below
        }
        else if (alreadyDeclined)
        {
          UI.Alert("title_arrrg", "desc_challengedeclined");
          ReturnToGamesList();
        }
      });
  }
}
