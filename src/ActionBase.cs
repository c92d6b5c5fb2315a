/*
 * Generic base for action helpers that need the owner object and the owner's stats. Initialize
 * must run before either property is read.
 */
using UnityEngine;

public abstract class ActionBase<BaseType, StatType> where BaseType : BaseObject where StatType : class, IStatInfo
{
  private BaseType m_baseRef;
  private StatType m_parentRef;

  public virtual void Initialize(BaseBehaviour<BaseType> parent)
  {
    this.m_baseRef = parent.m_base;
    // The `as` cast leaves m_parent null when the parent behaviour does not implement StatType.
    this.m_parentRef = parent as StatType;
  }

  public BaseType m_base
  {
    get
    {
      return this.m_baseRef;
    }
  }

  public StatType m_parent
  {
    get
    {
      return this.m_parentRef;
    }
  }
}
