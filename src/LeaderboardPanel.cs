/*
 * Leaderboard list panel that fetches the leaderboard again each time it is enabled after Start.
 * On each load it shows the player's win-loss record and fills the list with the returned players.
 * It then sets up the league header and scrolls to the local player. Start calls the base Start,
 * sets the init flag and then calls OnEnable directly. Unity's own earlier OnEnable call does
 * nothing because the flag is still false at that point, so the first load only happens from
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardPanel : ListPanel
{
    public LeaderboardVisual ItemElement;
    public LeaderboardHeader leagueHeader;
    
    [SerializeField] private UILabel m_winLossRecordLabel;
    private bool m_didInit = false;

    public void Start()
    {
        base.Start();
        m_didInit = true;
        OnEnable();
    }

    public void OnHelpPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Help_LeagueHelp);
    }

    public void OnEnable()
    {
        if(m_didInit)
        {
            m_winLossRecordLabel.text = string.Format("Won: {0}     Lost: {1}", GameSession.Profile.Backend.Wins, GameSession.Profile.Backend.Losses);
            ClearList();

            LoadingPrompt loadingPrompt = UI.Loading("Contacting server...", "We're loading the leaderboard.");
            GameSession.GetLeaderboard(delegate(BackendLeaderboard leaderboardResponse)
            {
                loadingPrompt.PerformWhenDone(delegate()
                {
                    // An unsuccessful response leaves the cleared list empty and the header
                    // unchanged.
                    if(leaderboardResponse.Success)
                    {
                        // A successful response with no player list means no league has been
                        // assigned yet, and the alert pops this panel when dismissed.
                        if(leaderboardResponse.Players == null)
                        {
                            UI.Alert("Avast!", "You haven't been assigned to a league yet!", delegate()
                            {
                                Singleton<AobPanelManager>.Instance.PopFlow();
                            });
                            return;
                        }

                        PopulateList<BackendLeaderboard.Player>(ItemElement.gameObject, new List<BackendLeaderboard.Player>(leaderboardResponse.Players));
                        InstantRestrict();

                        leagueHeader.Initialize(leaderboardResponse);

                        LeaderboardHeader header = leagueHeader.GetComponent<LeaderboardHeader>();
                        header.UpdateVisuals();
                        leagueHeader.gameObject.SetActive(true);

                        // Finds the local player's position in response order, so the third entry
                        // gives 2. If the player is absent, playerIndex stays 0 and the list
                        // centers on index 0.
                        int index = 0;
                        int playerIndex = 0;
                        foreach (BackendLeaderboard.Player playerRank in leaderboardResponse.Players)
                        {
                            if(GameSession.LocalAccountId == playerRank.PlayerId)
                            {
                                playerIndex = index;
                                break;
                            }
                            index++;
                        }
                        
                        ScrollToShowInCenter<BackendLeaderboard.Player>(playerIndex);
                    }
                });
            });
        }
    }
}
