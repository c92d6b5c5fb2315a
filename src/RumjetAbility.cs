/*
 * Unit ability, labelled BOOST, that gives rumjets to a unit lacking them. For the AI it branches
 * into the MoveUnit of a different, in-game unit when an empty victory point lies just beyond that
 * unit's move.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Rumjet")]
public class RumjetAbility : UnitAbility<UnitWithoutRumjet_Entity, RumjetCreator, IRangeInfo, INoStatInfo>, IAttributeInfo
{
    //IAttributeInfo
    //------------//
    public string GetAttribute()
    {
        return "BOOST";
    }
    //------------//

    public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, System.Collections.Generic.HashSet<BaseTile> targetTiles)
    {
        var moveAbility = otherAbility as MoveUnit;

        if (moveAbility != null && m_base != moveAbility.m_base && moveAbility.m_base.IsStillInGame())
        {
            MovementType movementType = AIUtils.GetMovementType(moveAbility.m_base.GetCopyOfPathfindingInfo());
            int moveTotal = moveAbility.GetMoveTotal();
            foreach (var point in AIUtils.m_victoryPointTiles)
            {
                // Victory points with a static blocker on them are skipped.
                if (point.StaticBlocker == null)
                {
                    int distance = AIUtils.GetDistanceBetweenTiles(movementType, moveAbility.m_base.Tile, point);
                    // Example: a move total of 3 accepts distances 4 and 5, but not 3 or 6.
                    if (distance > moveTotal && distance <= moveTotal + 2)
                    {
                        targetTiles.Add(point);
                    }
                }
            }
            
            // The count includes tiles already in the set on entry, so a non-empty incoming set
            // also returns true.
            if (targetTiles.Count > 0)
                return true;
        }

        return false;
    }
}
