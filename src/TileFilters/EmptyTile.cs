/*
 * Validator that accepts only tiles reporting no occupant; the team index is ignored.
 */
using UnityEngine;

namespace TileFilters
{
    public class EmptyTile : ITileValidator
    {
        public EmptyTile()
        {
        }

        public bool ValidateTile(BaseTile tile, int teamIndex)
        {
            return !tile.IsOccupied();
        }
    }
}
