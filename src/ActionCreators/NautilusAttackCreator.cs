/*
 * Attack after which the attacker dashes past the target. It teleports to the tile beyond the
 * defender in the attack direction; if that tile is invalid, it moves onto the defender's tile; if
 * neither is valid, it stays put.
 */
using System.Collections.Generic;

namespace ActionCreators
{
    [System.Serializable]
    public class NautilusAttackCreator : BasicAttack_Entity
    {
        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            List<GameActionObjectBase> gameActions = new List<GameActionObjectBase>();

            GameActionCombat gameActionCombat = base.CreateAction(tile) as GameActionCombat;
            gameActions.Add(gameActionCombat);

            // The combat is applied temporarily so IsValidEndTile sees the board after the hit,
            // for example a destroyed defender freeing its tile; it is undone before returning.
            gameActionCombat.PerformLogicalAction();
            PathfindingInfo pathfindingInfo = m_base.GetCopyOfPathfindingInfo();
            BaseTile dashTile;
            var dir = m_base.Tile.GetDirectionOfNeighbor(tile);
            // Example: with the attacker at A and the target at B, east of A, dashTile is B's east
            // neighbour.
            tile.Neighbors.TryGetValue(dir, out dashTile);
            if (dashTile == null || !dashTile.IsValidEndTile(pathfindingInfo))
            {
                if (tile.IsValidEndTile(pathfindingInfo))
                    dashTile = tile;
                else
                    dashTile = m_base.Tile;
            }
            gameActionCombat.UndoLogicalAction();

            // No teleport is added when the attacker ends on its own tile.
            if (dashTile != m_base.Tile)
            {
                gameActions.Add(new GameActionTeleport(m_base, m_base.Tile, dashTile));
            }

            return new GameActionBundle(gameActions.ToArray());
        }
    }
}
