/*
 * Validator that accepts any non-null tile and ignores the team index.
 */
using UnityEngine;

namespace TileFilters
{
    public class AllTiles : ITileValidator
    {
        public AllTiles()
        {
        }

        public bool ValidateTile(BaseTile tile, int teamIndex)
        {
            return tile != null;
        }
    }
}
