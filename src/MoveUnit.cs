/*
 * Unit movement ability with AI hooks. ShouldAIBranch asks the AI search to try another ability
 * after this one when the combination can reach a victory point tile. GetAIBonusPoints adds weight
 * to moves that end on such a tile further away than the unit's movement stat allows.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Move")]
public class MoveUnit : UnitAbility<Tile_Entity, BasicMovement_Entity, IRangeInfo, IMoveInfo>, IMoveInfo
{
    public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, System.Collections.Generic.HashSet<BaseTile> targetTiles)
    {
        // A unit not yet in the game can only branch into another MoveUnit, and only from a
        // victory point tile.
        if (!m_base.IsStillInGame())
        {
            if (AIUtils.IsVictoryPointTile(previousMove.m_tile) && otherAbility is MoveUnit) //Do a combined spawn ship and move to capture a point
            {
                targetTiles.Add(previousMove.m_tile);
                return true;
            }
            return false;
        }
        else if (AIUtils.IsDifficultyAtLeast(BackendPlayer.AIType.Hard) && AIUtils.IsVictoryImminent())
        {
            var pushUser = otherAbility as IPushInfo;
            if (pushUser != null && pushUser.CanPushType(m_base.GetCopyOfPathfindingInfo().m_type))
            {
                // The radius is the push total plus this unit's range. Example: push 2 and range 3
                // search 5 tiles around the previous move's tile.
                foreach (var tile in Singleton<HexWorld>.Instance.GetTilesInRange(previousMove.m_tile, pushUser.GetPushTotal() + GetRangeTotal(), true))
                {
                    if (tile.GetComponent<VictoryPointTile>() != null) //Do a combined push and move to capture a point
                    {
                        // Any victory point in reach makes the branch target the unit's tile and
                        // all its neighbours; the search stops at the first one found.
                        foreach (var neighbor in m_base.Tile.Neighbors.Values)
                        {
                            targetTiles.Add(neighbor);
                        }
                        targetTiles.Add(m_base.Tile);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public override float GetAIBonusPoints(PossibleMove possibleMove)
    {
        GameActionMove moveAction = null;
        // Finds a move action in the candidate whose mover is this unit.
        GameActionBundleUtil.FindInGameAction<GameActionMove>(possibleMove.GameActions(), (gameActionMove) =>
        {
            if (gameActionMove.m_moverID == m_base.GUID)
            {
                moveAction = gameActionMove;
                return true;
            }
            return false;
        });

        if (moveAction == null)
            return 0f;

        var mover = BaseEntity.GetEntityFromID(moveAction.m_moverID);
        // Only a mover that is still in the game, on the player team and standing on a victory
        // point qualifies.
        if (mover.IsStillInGame() && mover.Team == Singleton<GameManager>.Instance.PlayerTeam && AIUtils.IsVictoryPointTile(mover.Tile))
        {
            if (moveAction != null && moveAction.m_pushMovement == false)//Only do this if this is a normal movement not a push or teleport
            {
                // Example: a movement stat of 3 and a distance of 5 from the start tile exceeds
                // the stat, so the move scores 50.
                int extraMovementNeeded = AIUtils.GetDistanceBetweenTiles(AIUtils.GetMovementType(moveAction.m_movementInfo), moveAction.StartTileIndex, mover.Tile.Index);
                int fullMovementNeeded = BaseEntity.GetEntityFromID(moveAction.m_moverID).GetStatTotal(BaseObject.Category.Movement);
                if (extraMovementNeeded > fullMovementNeeded)//This is very likely a buff needing action, so encouraging this move
                {
                    return 50f;
                }
            }
        }

        return 0f;
    }
}
