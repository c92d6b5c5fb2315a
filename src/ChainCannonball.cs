/*
 * Unit attack that uses the chain attack creator and reports RICOCHET as its attribute.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Chain Cannonball")]
public class ChainCannonball : AttackAbility<UnitOnTile_Entity, ChainAttackActionCreator_Entity>, IAttributeInfo
{
    public string GetAttribute()
    {
        return "RICOCHET";
    }
}
