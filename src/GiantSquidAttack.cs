/*
 * Unit attack pairing a unit-on-tile targeter with the all-around splash attack.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

public class GiantSquidAttack : AttackAbility<UnitOnTile_Entity, GiantSquidAttack_Entity>
{
}
