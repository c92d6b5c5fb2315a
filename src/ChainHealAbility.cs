/*
 * Unit ability that targets a unit on a tile and heals along a chain.
 */
using UnityEngine;
using ActionTargeters;
using ActionCreators;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Chain Heal")]
public class ChainHealAbility : UnitAbility<UnitOnTile_Entity, ChainHealCreator, IRangeInfo, INoStatInfo>
{

}
