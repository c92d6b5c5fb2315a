/*
 * Card that spawns a curse on a tile without a cyclone. It passes AI branching and bonus scoring
 * to the shared push logic, as push cards do.
 */
using System.Collections.Generic;
using ActionCreators;
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/Hurricane")]
public class HurricaneCard : SpawnCurse<TileWithNoCyclone_Card>
{
    public override bool ShouldAIBranch (PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles)
    {
        return AISpecialCaseLogic.PushMoveBranch(previousMove, otherAbility, targetTiles);
    }

    public override float GetAIBonusPoints (PossibleMove possibleMove)
    {
        return AISpecialCaseLogic.GetPushBonusPoints(possibleMove);
    }
}
