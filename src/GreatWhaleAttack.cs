/*
 * Unit attack that uses the whale attack, which swaps on a hit, and lets any movement type be
 * pushed.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;


public class GreatWhaleAttack : AttackAbility<UnitOnTile_Entity, GreatWhaleAttack_Entity>, IStatInfo, IPushInfo
{
    public bool CanPushType(MovementType movementType)
    {
        return true;
    }
}
