/*
 * Produces an expire action for one turn on the owning entity, but only for its own tile; other
 * tiles give null.
 */
using UnityEngine;

namespace ActionCreators
{
  public class ExpireAction : ActionCreator<BaseEntity, INoStatInfo>
  {
    public ExpireAction()
    {
    }


    public override GameActionObjectBase CreateAction(BaseTile tile)
    {
      if (tile == this.m_base.Tile)
      {
        return new GameActionExpire(this.m_base, 1);
      }
      return null;
    }
  }
}
