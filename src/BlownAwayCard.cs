/*
 * Card ability that pushes a unit with BlownAwayActionCreator. It reports its push values as its
 * move values and passes AI branching and scoring to the shared push logic.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;
using System.Collections.Generic;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/Blown Away Card")]
public class BlownAwayCard : Ability<UnitOnTile_Card, BlownAwayActionCreator, BaseCard, INoStatInfo, IPushInfo>, IPushInfo
{
	public override int GetMoveBase ()
	{
		return GetPushBase();
	}

	public override int GetMoveTotal ()
	{
		return GetPushTotal();
	}

    public bool CanPushType(MovementType movementType)
    {
        // Every movement type except Submerged can be pushed.
        return movementType != MovementType.Submerged;
    }

    public override bool ShouldAIBranch (PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles)
    {
        return AISpecialCaseLogic.PushMoveBranch(previousMove, otherAbility, targetTiles);
    }

    public override float GetAIBonusPoints (PossibleMove possibleMove)
    {
        return AISpecialCaseLogic.GetPushBonusPoints(possibleMove);
    }
}
