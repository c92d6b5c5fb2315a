/*
 * Ram attack ability; as an IPushInfo it reports that every movement type can be pushed.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Ram Attack")]
public class RamAttack : AttackAbility<UnitOnTile_Entity, RamAttackCreator>, IPushInfo
{
    //IPushInfo
    //------------//
    public bool CanPushType(MovementType movementType)
    {
        return true;
    }
    //------------//
}
