/*
 * Card push ability whose move values mirror its push values, so movement queries report the push
 * base and total. It refuses flying units, matching the creator's filter, and delegates AI
 * branching and scoring to the shared push rules.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/Tidal Wave Card")]
public class TidalWave : Ability<NoAdjacentUnits_Card, TidalWave_Card, BaseCard, INoStatInfo, IPushInfo>, IPushInfo
{
    //ICardStatInfo
    //------------//
    public override int GetMoveBase()
    {
        return GetPushBase();
    }

    public override int GetMoveTotal()
    {
        return GetPushTotal();
    }
    //------------//

    //IPushInfo
    //------------//
    public bool CanPushType(MovementType movementType)
    {
        return movementType != MovementType.Flying;
    }
    //------------//

    public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, System.Collections.Generic.HashSet<BaseTile> targetTiles)
    {
        return AISpecialCaseLogic.PushMoveBranch(previousMove, otherAbility, targetTiles);
    }

    public override float GetAIBonusPoints(PossibleMove possibleMove)
    {
        return AISpecialCaseLogic.GetPushBonusPoints(possibleMove);
    }
}
