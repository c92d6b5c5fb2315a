/*
 * Card ability that runs the vortex creator on a tile without a mine. It uses push values as move
 * values and lets every movement type be pushed.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

public class DarkVortexCard : Ability<TileWithNoMine_Card, DarkVortexMovementCreatorMultiple_Entity, BaseCard, INoStatInfo, IPushInfo>
{
    public override int GetMoveBase ()
    {
        return GetPushBase();
    }

    public override int GetMoveTotal ()
    {
        return GetPushTotal();
    }
    
    public bool CanPushType(MovementType movementType)
    {
        return true;
    }
}
