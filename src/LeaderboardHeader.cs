/*
 * Shows a league's name and icon. Initialize stores the leaderboard and enables the icon, and
 * UpdateVisuals must run after it because it reads the stored league through LeagueInfo, which
 * falls back to Timber for unknown ids.
 */
using UnityEngine;

public class LeaderboardHeader : MonoBehaviour
{
    public UILabel LeagueName;
    public UISprite LeagueIcon;
    public UISprite BackgroundParchment;
    
    public GameObject ClipTopMarkerObject;
    public GameObject TopHeaderBlock;

    private BackendLeaderboard LeaderboardInfo;

    public void Initialize(BackendLeaderboard info)
    {
        LeaderboardInfo = info;
        LeagueIcon.enabled = true;
    }

    public void UpdateVisuals()
    {
        LeagueInfoItem league = LeagueInfo.GetLeagueInfoById(LeaderboardInfo.League);
        LeagueName.text = league.Name;
        LeagueIcon.spriteName = league.SpriteName;
    }
}
