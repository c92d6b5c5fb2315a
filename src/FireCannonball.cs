/*
 * Basic unit attack pairing a unit-on-tile targeter with BasicAttack_Entity.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;


[AddComponentMenu("AgeOfBooty/Abilities/Units/BasicAttack")]
public class FireCannonball : AttackAbility<UnitOnTile_Entity, BasicAttack_Entity>
{
}
