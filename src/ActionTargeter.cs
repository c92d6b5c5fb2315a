/*
 * Base for helpers that return the indicator tiles for a set of target tiles.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ActionTargeter<BaseType, StatType> : ActionBase<BaseType, StatType> where BaseType : BaseObject where StatType : class, IStatInfo
{
  public abstract IEnumerable<BaseTile> GetIndicators(HashSet<BaseTile> targetTiles);
}
