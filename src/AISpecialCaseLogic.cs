using System.Collections.Generic;

/// <summary>
/// AI branching and bonus rules shared by card abilities whose worth the board score alone does
/// not show: damage cards, push cards and mines.
/// </summary>
public static class AISpecialCaseLogic
{
    private const float PushVictoryTileBonus = 50f;
    private const float MineHitBonus = 50f;
    private const float MineKillBonus = 100f;

    /// <summary>
    /// After a damage card: a kill that clears a victory tile lets a move take it, and any other
    /// hit lets a further attack finish the damaged ship.
    /// </summary>
    public static bool DamageAbilityBranch(PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles)
    {
        foreach (GameAction action in previousMove.GameActions())
        {
            GameActionCombat combatAction = action as GameActionCombat;
            if (combatAction == null)
            {
                continue;
            }

            if (combatAction.IsKillShot() && AIUtils.IsVictoryPointTile(combatAction.m_defenderTile))
            {
                if (otherAbility is MoveUnit)
                {
                    targetTiles.Add(combatAction.m_defenderTile);
                }
            }
            else if (otherAbility is IDamageInfo)
            {
                AddTileAndNeighbors(targetTiles, combatAction.m_defenderTile);
            }
        }
        return targetTiles.Count > 0;
    }

    /// <summary>
    /// After a push: a victory tile pushed clear lets a move take it, and a pushed ship can be
    /// attacked where it lands.
    /// </summary>
    public static bool PushMoveBranch(PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles)
    {
        foreach (GameAction action in previousMove.GameActions())
        {
            GameActionMove moveAction = action as GameActionMove;
            if (moveAction == null || !moveAction.m_pushMovement)
            {
                continue;
            }

            BaseTile sourceTile = Singleton<HexWorld>.Instance[moveAction.m_source];
            if (otherAbility is MoveUnit && AIUtils.IsVictoryPointTile(sourceTile) && sourceTile.StaticBlocker == null)
            {
                targetTiles.Add(sourceTile);
            }
            else if (otherAbility is IDamageInfo)
            {
                AddTileAndNeighbors(targetTiles, Singleton<HexWorld>.Instance[moveAction.m_destination]);
            }
        }
        return targetTiles.Count > 0;
    }

    /// <summary>
    /// Pushing an enemy off a victory tile or the own team onto one earns a bonus, the reverse a
    /// penalty; mines set off by the push count as well.
    /// </summary>
    public static float GetPushBonusPoints(PossibleMove possibleMove)
    {
        float bonusPoints = 0f;
        foreach (GameAction action in possibleMove.GameActions())
        {
            GameActionMove moveAction = action as GameActionMove;
            if (moveAction == null || !moveAction.m_pushMovement)
            {
                continue;
            }

            bool fromVictoryTile = AIUtils.IsVictoryPointTile(Singleton<HexWorld>.Instance[moveAction.m_source]);
            bool ontoVictoryTile = AIUtils.IsVictoryPointTile(Singleton<HexWorld>.Instance[moveAction.m_destination]);
            if (fromVictoryTile != ontoVictoryTile)
            {
                bool ownShip = BaseEntity.GetEntityFromID(moveAction.m_moverID).Team == Singleton<GameManager>.Instance.PlayerTeam;
                bonusPoints += (ownShip == ontoVictoryTile) ? PushVictoryTileBonus : -PushVictoryTileBonus;
            }
        }
        return bonusPoints + GetMineExplosionBonusPoints(possibleMove.GameActions());
    }

    /// <summary>
    /// A mine's explosion is its hit followed by its own removal. Hitting an enemy earns a bonus,
    /// more for a kill; hitting the own team costs the same.
    /// </summary>
    public static float GetMineExplosionBonusPoints(IEnumerable<GameAction> actions)
    {
        float bonusPoints = 0f;
        GameActionCombat lastCombat = null;
        foreach (GameAction action in actions)
        {
            GameActionRemoveEntity removeAction = action as GameActionRemoveEntity;
            if (removeAction != null && lastCombat != null && BaseEntity.GetEntityFromID(removeAction.PrimaryEntityID).GetComponent<MineComponent>() != null)
            {
                float points = lastCombat.IsKillShot() ? MineKillBonus : MineHitBonus;
                bool ownShip = BaseEntity.GetEntityFromID(lastCombat.m_defenderID).Team == Singleton<GameManager>.Instance.PlayerTeam;
                bonusPoints += ownShip ? -points : points;
                lastCombat = null;
            }
            else if (action is GameActionCombat)
            {
                lastCombat = (GameActionCombat)action;
            }
        }
        return bonusPoints;
    }

    private static void AddTileAndNeighbors(HashSet<BaseTile> targetTiles, BaseTile tile)
    {
        targetTiles.Add(tile);
        foreach (BaseTile neighbor in tile.Neighbors.Values)
        {
            targetTiles.Add(neighbor);
        }
    }
}
