/*
 * Attack ability pairing the unit-on-tile targeter with the dashing nautilus attack creator.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

public class NautilusAttack : AttackAbility<UnitOnTile_Entity, NautilusAttackCreator>
{
}
