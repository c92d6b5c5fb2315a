/*
 * Pushes the current target entity to a chosen tile. The move uses the push range of the owner's
 * parent, not the target's own movement.
 */
using System;
using UnityEngine;

[Serializable]
public class PushMovement<T> : BasicMovement<T, IPushInfo> where T : BaseObject
{
  [HideInInspector]
  public BaseEntity m_currentTarget;

  public PushMovement()
  {
  }


  /// <summary>
  /// Only the movement type and the rule for moving onto blockers are copied from the target.
  /// Terrain cost and zone of control are ignored, and the range is the parent's push total.
  /// </summary>
  public PathfindingInfo GetPushPathfindingInfo()
  {
    PathfindingInfo copyOfPathfindingInfo = this.m_currentTarget.GetCopyOfPathfindingInfo();
    return new PathfindingInfo
    {
      m_movementRange = this.m_parent.GetPushTotal(),
      m_type = copyOfPathfindingInfo.m_type,
      m_ignoreTerrainCost = true,
      m_ignoreZoneOfControl = true,
      m_canMoveOntoBlockers = copyOfPathfindingInfo.m_canMoveOntoBlockers
    };
  }


  /// <summary>
  /// Returns null for a null tile. The move starts from the target's tile, not the owner's, and
  /// passes true where entity movement passes false.
  /// </summary>
  protected override GameActionMove GetMoveInfo(BaseTile tile)
  {
    if (tile == null)
    {
      return null;
    }
    return new GameActionMove(this.m_currentTarget.Tile.Index, tile.Index, this.m_currentTarget.GUID, this.GetPushPathfindingInfo(), true);
  }
}
