/*
 * Builds a move of the owning entity from its current tile to the chosen tile, with a copy of its
 * pathfinding info.
 */
using System;

namespace ActionCreators
{
  [Serializable]
  public class BasicMovement_Entity : BasicMovement<BaseEntity, IMoveInfo>
  {
    public BasicMovement_Entity()
    {
    }


    protected override GameActionMove GetMoveInfo(BaseTile tile)
    {
      return new GameActionMove(this.m_base.Tile.Index, tile.Index, this.m_base.GUID, this.m_base.GetCopyOfPathfindingInfo(), false);
    }
  }
}
