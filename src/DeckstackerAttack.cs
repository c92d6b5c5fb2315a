/*
 * Unit attack pairing a unit-on-tile targeter with the two-sided splash attack.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

public class DeckstackerAttack : AttackAbility<UnitOnTile_Entity, DeckstackerAttack_Entity>
{
}
