/*
 * Card ability pairing the NoTiles_Card targeter with the trash creator.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/Trash")]
public class TrashAbility : Ability<NoTiles_Card, TrashActionCreator, BaseCard, INoStatInfo, INoStatInfo>
{
}
