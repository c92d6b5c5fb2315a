/*
 * Finds target tiles within range of the base entity's tile, filtered by FilterType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TileRanged_Entity<FilterType> : TileRanged<BaseEntity, FilterType> where FilterType : ITileValidator, new()
{
	/// <summary>
	/// When set, the search reuses the entity's own movement profile and range instead of the
	/// serialized profile.
	/// </summary>
	[SerializeField]
	private bool m_useBaseEntityPathfindingInfo;

	/// <summary>
	/// Passed to the range search to control whether the entity's own tile can be returned.
	/// </summary>
	[SerializeField]
	protected bool m_includingSelf;

	[SerializeField]
	private PathfindingInfo m_pathfindingInfo = new PathfindingInfo
	{
		m_type = MovementType.Cannonball,
		m_ignoreTerrainCost = true
	};

	/// <summary>
	/// Reports the serialized profile's range, not the GetRangeTotal value the search uses when the
	/// entity profile is off.
	/// </summary>
	public int Range
	{
		get
		{
			return m_pathfindingInfo.m_movementRange;
		}
	}

	public override IEnumerable<BaseTile> GetIndicators(HashSet<BaseTile> targetTiles)
	{
		PathfindingInfo pathfindingInfo = null;
		if (m_useBaseEntityPathfindingInfo)
		{
			pathfindingInfo = m_base.GetCopyOfPathfindingInfo();
		}
		else
		{
			// Works on a copy so that overwriting the range does not change the serialized
			// profile.
			pathfindingInfo = new PathfindingInfo(m_pathfindingInfo);
			pathfindingInfo.m_movementRange = m_parent.GetRangeTotal();
		}
		return PathfindingUtil.FindTilesInRange(m_base.Tile, pathfindingInfo, m_validator, targetTiles, m_includingSelf);
	}
}
