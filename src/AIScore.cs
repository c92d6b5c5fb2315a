using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The AI's value of the board as it stands when the score is made, from the point of view of the
/// team whose turn it is. A move's score is made while its actions are logically applied and is
/// compared with the score made before the search, per action point spent.
/// </summary>
public class AIScore
{
    private const float VictoryPointValue = 100f;
    private const float ReachableVictoryTileValue = 30f;
    private const float StatUpgradeValue = 15f;
    private const float CardValue = 10f;
    private const float CarriedActionPointValue = 10f;

    /// <summary>
    /// Worth of a ship by its current health; each further point adds less.
    /// </summary>
    private static readonly float[] s_healthValues = { 0f, 60f, 90f, 110f, 125f, 135f, 140f };
    private static readonly BaseObject.Category[] s_upgradableStats = { BaseObject.Category.Health, BaseObject.Category.Movement, BaseObject.Category.Damage };

    private readonly AIScore m_previousScore;
    private readonly float m_points;
    private readonly int m_actionPoints;
    private float m_bonusPoints;

    public AIScore(AIScore previousScore)
    {
        m_previousScore = previousScore;
        GameManager gameManager = Singleton<GameManager>.Instance;
        m_actionPoints = gameManager.CurrentActionPoints;

        m_points = GetTeamPoints(gameManager.PlayerTeam) - GetTeamPoints(gameManager.EnemyTeam);
        m_points += CardValue * gameManager.PlayerTeam.Deck.GetHand().Count(AIUtils.IsCardValid);
        // Only the points that can be carried into the next turn are worth keeping.
        m_points += CarriedActionPointValue * Mathf.Clamp(m_actionPoints, 0, Mathf.Max(gameManager.PlayerTeam.MaxActionPoints - 6, 0));
    }

    public void SetBonusPoints(float bonusPoints)
    {
        m_bonusPoints = bonusPoints;
    }

    /// <summary>
    /// Gain over the previous score, bonus included, divided by the action points spent since it
    /// (at least one).
    /// </summary>
    public float GetPointsPerAP()
    {
        if (m_previousScore == null)
        {
            return m_bonusPoints;
        }

        float gain = m_points + m_bonusPoints - m_previousScore.m_points;
        return gain / Mathf.Max(m_previousScore.m_actionPoints - m_actionPoints, 1);
    }

    private static float GetTeamPoints(GameTeam team)
    {
        float points = VictoryPointValue * (team.VictoryPoints + AIUtils.GetScorePotential(team));

        List<BaseEntity> ships = AIUtils.GetAllShips().Where(ship => ship.Team == team).ToList();
        foreach (BaseEntity ship in ships)
        {
            points += AIUtils.GetBracketedPointValue(Mathf.Max(ship.GetComponent<HealthFacet>().Health, 0), s_healthValues);
            points += StatUpgradeValue * s_upgradableStats.Count(ship.IsStatUpgraded);
        }

        // Victory tiles the team could take next turn, each ship counted towards one tile only.
        // Ships and tiles that can meet none are left out, as the solver's cost grows factorially.
        List<BaseTile> openTiles = AIUtils.m_victoryPointTiles.Where(tile => tile.StaticBlocker == null || tile.StaticBlocker.Team != team).ToList();
        List<BaseEntity> movers = ships.Where(ship => !AIUtils.IsVictoryPointTile(ship.Tile) && openTiles.Any(tile => AIUtils.CouldEntityMoveOntoTile(ship, tile))).ToList();
        openTiles = openTiles.Where(tile => movers.Any(ship => AIUtils.CouldEntityMoveOntoTile(ship, tile))).ToList();
        int[,] reachable = new int[movers.Count, openTiles.Count];
        for (int i = 0; i < movers.Count; i++)
        {
            for (int j = 0; j < openTiles.Count; j++)
            {
                reachable[i, j] = AIUtils.CouldEntityMoveOntoTile(movers[i], openTiles[j]) ? 1 : 0;
            }
        }
        foreach (KeyValuePair<int, int> pair in AIUtils.MatrixSolver(reachable))
        {
            points += ReachableVictoryTileValue * reachable[pair.Key, pair.Value];
        }

        return points;
    }
}
