/*
 * Ranged targeters that start the search from a tile instead of an entity, each bound to one tile
 * filter.
 */
using System;

namespace ActionTargeters
{
	[Serializable]
	public class UnitRanged_Tile : TileRanged_Tile<TileFilters.UnitOnTile>
	{
	}

	/// <summary>
	/// AllTiles is the filter here, so every tile the range search reaches is returned.
	/// </summary>
	[Serializable]
	public class AnyTileRanged_Tile : TileRanged_Tile<TileFilters.AllTiles>
	{
	}
}
