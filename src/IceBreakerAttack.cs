/*
 * Attack ability combining the unit-on-tile targeter with the ice breaker attack creator.
 */
using UnityEngine;
using ActionCreators;

public class IceBreakerAttack : AttackAbility<ActionTargeters.UnitOnTile_Entity, IceBreakerAttack_Entity>
{
}
