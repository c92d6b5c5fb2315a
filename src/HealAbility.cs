/*
 * Unit heal ability that reports HEALER as its attribute and scores AI moves by the restore-health
 * actions they contain.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

[AddComponentMenu("AgeOfBooty/Abilities/Units/Heal")]
public class HealAbility : UnitAbility<UnitOnTile_Entity, UltraHealActionCreator_Entity, IRangeInfo, INoStatInfo>, IAttributeInfo
{
	public string GetAttribute()
	{
	    return "HEALER";
	}

    public override float GetAIBonusPoints (PossibleMove possibleMove)
    {
        float bonusPoints = 0f;
        possibleMove.GameActions().FindInGameAction<GameActionRestoreHealth>((GameActionRestoreHealth restoreHealthAction) => 
            {
                // Adds 25 for each found heal of at least 3; for example, a 3-point heal scores 25
                // and a 2-point heal scores 0.
                if (restoreHealthAction.m_amount >= 3)
                {
                    bonusPoints += 25f;
                }
                return true;
            });

        return bonusPoints;
    }
}
