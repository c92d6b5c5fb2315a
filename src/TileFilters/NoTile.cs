/*
 * Validator that rejects every tile, whatever the team index.
 */
using UnityEngine;

namespace TileFilters
{
    public class NoTile : ITileValidator
    {
        public NoTile()
        {
        }

        public bool ValidateTile(BaseTile tile, int teamIndex)
        {
            return false;
        }
    }
}
