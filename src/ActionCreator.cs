/*
 * Base for helpers that build an action object for a given tile.
 */
using UnityEngine;

public abstract class ActionCreator<BaseType, StatType> : ActionBase<BaseType, StatType> where BaseType : BaseObject where StatType : class, IStatInfo
{
  public abstract GameActionObjectBase CreateAction(BaseTile tile);
}
