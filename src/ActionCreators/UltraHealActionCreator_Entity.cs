/*
 * Heals the entity standing on the tile and credits this creator's base entity as the healer.
 */
using System;
using UnityEngine;

namespace ActionCreators
{
  [Serializable]
  public class UltraHealActionCreator_Entity : ActionCreator<BaseEntity, INoStatInfo>
  {
    [SerializeField]
    private bool m_healToFull;
    [SerializeField]
    private int m_amountToHeal = 5;

    public override GameActionObjectBase CreateAction(BaseTile tile)
    {
      HealthFacet healthFacet = tile.StaticBlocker.GetComponent<HealthFacet>();
      // The amount is capped at the missing health. Example: total 10, current 7 and amount 5 heal
      // 3.
      int amount = Mathf.Min(healthFacet.GetHealthTotal() - healthFacet.GetHealthCurrent(), this.m_healToFull ? int.MaxValue : this.m_amountToHeal);
      return (GameActionObjectBase) new GameActionRestoreHealth(tile.StaticBlocker.GUID, this.m_base.GUID, amount);
    }
  }
}
