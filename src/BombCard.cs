/*
 * Card ability that applies BasicAttack_Card to a unit on a tile, using the shared damage-ability
 * logic to decide AI branching.
 */
using UnityEngine;
using System.Collections.Generic;
using ActionCreators;
using ActionTargeters;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/Bomb Card")]
public class BombCard : Ability<UnitOnTile_Card, BasicAttack_Card, BaseCard, INoStatInfo, IDamageInfo>, IDamageInfo
{
	public override bool ShouldAIBranch (PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles)
	{
		return AISpecialCaseLogic.DamageAbilityBranch(previousMove, otherAbility, targetTiles);
	}
}
