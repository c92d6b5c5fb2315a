/*
 * Reports the owning entity's own GUID, so its attacks produce GameActionBaseEntityCombat.
 */
using System;
using UnityEngine;

namespace ActionCreators
{
  [Serializable]
  public class BasicAttack_Entity : BasicAttack<BaseEntity>
  {
    public BasicAttack_Entity()
    {
    }


    protected override int GetAttackerGUID()
    {
      return this.m_base.GUID;
    }
  }
}
