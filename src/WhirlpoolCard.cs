/*
 * Whirlpool curse card whose AI score for a move is the push bonus from AISpecialCaseLogic.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/Whirlpool Card")]
public class WhirlpoolCard : SpawnCurse<ActionTargeters.UnitOnTileNoWhirpool_Card>
{
  public override float GetAIBonusPoints(PossibleMove possibleMove)
  {
    return AISpecialCaseLogic.GetPushBonusPoints(possibleMove);
  }
}
