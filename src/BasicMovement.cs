/*
 * Movement creators turn a chosen tile into a GameActionMove. Each subclass's GetMoveInfo chooses
 * the mover, the start tile and the pathfinding info.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class BasicMovement<T, StatInfo> : ActionCreator<T, StatInfo> where T : BaseObject
                    where StatInfo : class, IStatInfo
{
  protected abstract GameActionMove GetMoveInfo(BaseTile tile);


  protected BasicMovement()
  {
  }


  public override GameActionObjectBase CreateAction(BaseTile tile)
  {
    return this.GetMoveInfo(tile);
  }
}
