/*
 * Anchor attack ability: unit-on-tile targeting with AnchorAttackCreator, able to push every
 * movement type.
 */
using UnityEngine;
using ActionCreators;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Anchor Attack")]
public class AnchorAttack : AttackAbility<ActionTargeters.UnitOnTile_Entity, AnchorAttackCreator>, IStatInfo, IPushInfo
{
    public bool CanPushType(MovementType movementType)
    {
        return true;
    }
}
