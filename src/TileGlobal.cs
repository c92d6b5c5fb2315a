/*
 * Targets tiles anywhere on the board: it walks every tile in HexWorld and yields the ones the
 * validator accepts, with no range limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TileGlobal<T, FilterType> : ActionTargeter<T, INoStatInfo> where T : BaseObject where FilterType : ITileValidator, new()
{
	[SerializeField]
	private FilterType m_validator;

	public TileGlobal()
	{
		// The new() constraint lets a default filter be built here; its serialized settings can
		// then be edited.
		m_validator = new FilterType();
	}

	/// <summary>
	/// Lazy iterator: tiles are tested only while the caller enumerates.
	/// </summary>
	public override IEnumerable<BaseTile> GetIndicators(HashSet<BaseTile> targetTiles)
	{
		for (int i = 0; i < Singleton<HexWorld>.Instance.Tiles.Length; i++)
		{
			BaseTile tile = Singleton<HexWorld>.Instance.Tiles[i];
			// A null targetTiles means no restriction; otherwise only tiles in the set are
			// considered.
			if (targetTiles != null && !targetTiles.Contains(tile))
			{
				continue;
			}
			// -1 stands for no team when the base object is not an entity.
			int teamIndex = -1;
			if (m_base is BaseEntity)
			{
				teamIndex = (m_base as BaseEntity).GetTeamIndex();
			}
			if (m_validator.ValidateTile(tile, teamIndex))
			{
				yield return tile;
			}
		}
	}
}
