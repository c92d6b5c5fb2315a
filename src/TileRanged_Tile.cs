/*
 * Finds tiles within range of a base tile, using the serialized movement profile and range as they
 * are, and filters them with FilterType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TileRanged_Tile<FilterType> : TileRanged<BaseTile, FilterType> where FilterType : ITileValidator, new()
{
	[SerializeField]
	private PathfindingInfo m_pathfindingInfo = new PathfindingInfo
	{
		m_type = MovementType.Cannonball,
		m_ignoreTerrainCost = true
	};

	/// <summary>
	/// Defaults to true, unlike the entity version, so the origin tile is included unless turned
	/// off.
	/// </summary>
	[SerializeField]
	protected bool m_includingSelf = true;

	public override IEnumerable<BaseTile> GetIndicators(HashSet<BaseTile> targetTiles)
	{
		return PathfindingUtil.FindTilesInRange(m_base, m_pathfindingInfo, m_validator, targetTiles, m_includingSelf);
	}
}
