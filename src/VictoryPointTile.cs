/*
 * Tile ability that produces its end-of-turn action only when the game mode allows victory point
 * scoring, and returns null otherwise.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Tiles/Victory Point Tile")]
public class VictoryPointTile : EndOfTurnAbility<ActionCreators.VictoryPointActionCreator, BaseTile, INoStatInfo>
{
  public override GameActionBundle PerformAction(BaseTile tile)
  {
    if (Singleton<GameManager>.Instance.Mode.AllowVictoryPointScoring)
      return base.PerformAction(tile);
    return (GameActionBundle) null;
  }

  public override bool CanPerformAbility()
  {
    // Always allowed; scoring is gated in PerformAction instead.
    return true;
  }
}
