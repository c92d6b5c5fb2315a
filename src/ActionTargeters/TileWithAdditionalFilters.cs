/*
 * Card targeters that scan the whole board rather than a range. Each one binds TileGlobal to one
 * tile filter, and every tile in the world is tested against that filter. None of these classes
 * add state of their own; the filter's serialized fields carry all configuration.
 */
using System;

namespace ActionTargeters
{
	[Serializable]
	public class Tile_Card : TileGlobal<BaseCard, TileFilters.SpecialTiles>
	{
	}

	/// <summary>
	/// Uses an OR filter: a tile qualifies if it passes the SpecialTiles rules or holds a unit that
	/// UnitOnTile accepts.
	/// </summary>
	[Serializable]
	public class TileOrUnit_Card : TileGlobal<BaseCard, TileFilters.TileOrUnitOnTile>
	{
	}

	[Serializable]
	public class UnitOnTile_Card : TileGlobal<BaseCard, TileFilters.UnitOnTileWithSpecialCases>
	{
	}

	/// <summary>
	/// Tiles must be water with no pushable or immobilized blocking non-flying occupant, and at
	/// least one pushable non-flying unit on a neighbouring tile.
	/// </summary>
	[Serializable]
	public class NoAdjacentUnits_Card : TileGlobal<BaseCard, TileFilters.TsunamiSpecialValidator>
	{
	}

	[Serializable]
	public class OpenSpawnTile_Card : TileGlobal<BaseCard, TileFilters.UnoccupiedAlliedSpawnTile>
	{
	}

	[Serializable]
	public class NoTiles_Card : TileGlobal<BaseCard, TileFilters.NoTile>
	{
	}

	/// <summary>
	/// Tiles that pass their own SpecialTiles rules and have a qualifying unit within the
	/// validator's configured distance.
	/// </summary>
	[Serializable]
	public class ProximityToUnity_Card : TileGlobal<BaseCard, TileFilters.ProximityToUnitValidator>
	{
	}

	[Serializable]
	public class PersistantCurseEffect_Card : TileGlobal<BaseCard, TileFilters.CurseOnTileValidator>
	{
	}

	[Serializable]
	public class UnitOnTileAndHasAttacked_Card : TileGlobal<BaseCard, TileFilters.UnitOnTileAndHasAttacked>
	{
	}

	[Serializable]
	public class TileWithNoMine_Card : TileGlobal<BaseCard, TileFilters.TileWithoutAMine>
	{
	}

	[Serializable]
	public class TileWithNoCyclone_Card : TileGlobal<BaseCard, TileFilters.SpecialTilesWithoutCyclone>
	{
	}

	/// <summary>
	/// All three filters must pass: the SpecialTiles rules, a qualifying unit, and no whirlpool
	/// occupant.
	/// </summary>
	[Serializable]
	public class UnitOnTileNoWhirpool_Card : TileGlobal<BaseCard, TileFilters.UnitOnTileWithSpecialCasesWithoutWhirpool>
	{
	}
}
