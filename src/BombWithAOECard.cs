/*
 * Card ability pairing a unit-on-tile targeter with the splash-damage bomb attack.
 */
using UnityEngine;
using ActionTargeters;
using ActionCreators;

public class BombWithAOECard : Ability<UnitOnTile_Card, BombAOEAttack_Card, BaseCard, INoStatInfo, IDamageInfo>
{
}
