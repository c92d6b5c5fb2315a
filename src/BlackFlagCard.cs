/*
 * Card ability that pairs the UnitOnTileAndHasAttacked_Card targeter with
 * GiveAnotherAttackCreator.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

public class BlackFlagCard : Ability<UnitOnTileAndHasAttacked_Card, GiveAnotherAttackCreator, BaseCard, INoStatInfo, INoStatInfo>
{
	
}
