/*
 * Card chain attack on a unit. It exposes damage stats through IDamageInfo and leaves AI branching
 * to the shared damage-ability rule in AISpecialCaseLogic.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/RollingThunderCard")]
public class RollingThunderCard : Ability<UnitOnTile_Card, ChainAttackActionCreator_Card, BaseCard, INoStatInfo, IDamageInfo>, IDamageInfo
{
    public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, System.Collections.Generic.HashSet<BaseTile> targetTiles)
    {
        return AISpecialCaseLogic.DamageAbilityBranch(previousMove, otherAbility, targetTiles);
    }
}
