/*
 * One leaderboard row. Initialize stores the parent and the player data and highlights the row
 * when the player is the local account. UpdateVisuals writes the truncated name, the rank, the
 * skill rating and the wins-losses record.
 */
using UnityEngine;

public class LeaderboardVisual : ListVisual<BackendLeaderboard.Player>
{
    public BackendLeaderboard.Player PlayerRanking { get { return m_ItemData; } }

    public UILabel NameLabel;
    public UILabel RankLabel;
    public UILabel RatingLabel;
    public UILabel RecordLabel;
    
    public Color HighlightColor;
    public Color HighlightOutlineColor;
    public Color NormalColor;

    public override void Initialize(ListPanel parent, BackendLeaderboard.Player itemData)
    {
        m_Parent = parent;
        m_ItemData = itemData;

        if(itemData.PlayerId == GameSession.LocalAccountId)
        {
            HighlightThisVisual();
        }
    }

    public override void UpdateVisuals()
    {
        Util.TruncateWithEllipses(NameLabel, PlayerRanking.Name);
        RankLabel.text = PlayerRanking.Rank.ToString();
        RatingLabel.text = PlayerRanking.SkillPoints.ToString();
        // The record reads wins then losses, so 12 wins and 5 losses show as 12 - 5.
        RecordLabel.text = string.Format("{0} - {1}", PlayerRanking.Wins.ToString(), PlayerRanking.Losses.ToString());

        
    }

    /// <summary>
    /// Gives all four labels the highlight color with an outline; nothing in this class ever
    /// applies NormalColor.
    /// </summary>
    private void HighlightThisVisual()
    {
        NameLabel.color = HighlightColor;
        NameLabel.effectColor = HighlightOutlineColor;
        NameLabel.effectStyle = UILabel.Effect.Outline;

        RankLabel.color = HighlightColor;
        RankLabel.effectColor = HighlightOutlineColor;
        RankLabel.effectStyle = UILabel.Effect.Outline;

        RatingLabel.color = HighlightColor;
        RatingLabel.effectColor = HighlightOutlineColor;
        RatingLabel.effectStyle = UILabel.Effect.Outline;

        RecordLabel.color = HighlightColor;
        RecordLabel.effectColor = HighlightOutlineColor;
        RecordLabel.effectStyle = UILabel.Effect.Outline;
    }
}
