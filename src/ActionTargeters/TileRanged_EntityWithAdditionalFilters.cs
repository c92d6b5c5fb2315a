/*
 * Ties ranged entity targeters to fixed tile filters, so each one searches tiles within the
 * entity's range and keeps those that pass its filter.
 */
using System;

namespace ActionTargeters
{
	[Serializable]
	public class AnyTileRanged_Entity : TileRanged_Entity<TileFilters.AllTiles>
	{
	}

	[Serializable]
	public class Tile_Entity : TileRanged_Entity<TileFilters.SpecialTiles>
	{
	}

	/// <summary>
	/// Tiles must pass both the SpecialTiles rules and the UnitOnTile occupant check.
	/// </summary>
	[Serializable]
	public class UnitOnTile_Entity : TileRanged_Entity<TileFilters.UnitOnTileWithSpecialCases>
	{
	}

	[Serializable]
	public class UnitWithoutRumjet_Entity : TileRanged_Entity<TileFilters.UnitWithoutRumjetOnTile>
	{
	}
}
