using System;

namespace ActionCreators
{
  [Serializable]
  public abstract class BasicAttack<T> : ActionCreator<T, IDamageInfo> where T : BaseObject
  {
    protected BasicAttack()
    {
    }


    protected virtual int GetAttackerGUID()
    {
      return -1;
    }


    /// <summary>
    /// Targets the tile's static blocker, which must exist. With an attacker GUID, the action also
    /// records the attacker's tile. GameActionBaseEntityCombat.UNKNOWN_TILE_INDEX stands in when
    /// the attacker has no tile.
    /// </summary>
    public override GameActionObjectBase CreateAction(BaseTile location)
    {
      BaseEntity staticBlocker = location.StaticBlocker;
      int attackerGUID = this.GetAttackerGUID();
      if (attackerGUID > -1)
      {
        int attackerTileIndex = GameActionBaseEntityCombat.UNKNOWN_TILE_INDEX;
        BaseEntity entityFromID = BaseEntity.GetEntityFromID(attackerGUID);
        if (entityFromID != null && entityFromID.Tile != null)
        {
          attackerTileIndex = entityFromID.Tile.TileIndex;
        }
        return new GameActionBaseEntityCombat(attackerGUID, attackerTileIndex, staticBlocker.GUID, staticBlocker.Tile.Index, this.m_parent.GetDamageTotal());
      }
      return new GameActionCombat(staticBlocker.GUID, staticBlocker.Tile.Index, this.m_parent.GetDamageTotal());
    }
  }
}
