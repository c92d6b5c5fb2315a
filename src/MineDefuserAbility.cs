/*
 * Card ability pairing the mine-tile targeter with the mine defuse creator.
 */
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/Bomb Defuse Mine")]
public class MineDefuserAbility : Ability<MineSpawnTargeter, MineDefuseActionCreator, BaseCard, INoStatInfo, INoStatInfo>
{
}
