/*
 * Always-performable triggered whirlpool teleport ability. It implements IStatInfo and IMoveInfo
 * itself, so it satisfies its own stat type.
 */
using UnityEngine;

public class WhirlpoolAbility : TriggeredAbility<ActionCreators.WhirlpoolTeleportActionCreator, BaseEntity, IMoveInfo>, IStatInfo, IMoveInfo
{
  public override bool CanPerformAbility()
  {
    return true;
  }
}
