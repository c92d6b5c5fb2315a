/*
 * Attacks the target with the base attack and splashes the two tiles beside it. These lie one step
 * counter-clockwise and one step clockwise from the attack direction, around the attacker's own
 * tile.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ActionCreators
{
	[Serializable]
	public class DeckstackerAttack_Entity : BasicAttack_Entity
	{
		[SerializeField]
		private TileFilters.UnitOnTile m_filter = new TileFilters.UnitOnTile();
		[SerializeField]
		private int m_splashDamage = 3;

		public override GameActionObjectBase CreateAction(BaseTile location)
		{
			List<GameActionObjectBase> actions = new List<GameActionObjectBase>();
			actions.Add(base.CreateAction(location));
			HexDirection directionToUse = m_base.Tile.GetDirectionOfNeighbor(location);
			HexDirection[] splashDirs = new HexDirection[2] { Util.GetNextCounterClockwise(directionToUse), Util.GetNextClockwise(directionToUse) };
			foreach (HexDirection splashDir in splashDirs)
			{//only support OrthogonalHexDirections
				// A splash direction with no neighbour, as at a map edge, is skipped.
				if (!m_base.Tile.Neighbors.ContainsKey(splashDir))
				{
					continue;
				}
				BaseTile tile = m_base.Tile.Neighbors[splashDir];
				if (m_filter.ValidateTile(tile, TileFilters.SpecialTiles.NoTeamIndex))
				{
					// Splash damage is m_splashDamage plus the attacker's damage modifier, for
					// example 3 + 1 = 4, and is aimed at the splash tile's static blocker.
					actions.Add(new GameActionBaseEntityCombat(m_base.GUID, m_base.Tile.Index, tile.StaticBlocker.GUID, tile.Index, m_splashDamage + m_base.GetStatModifier (BaseObject.Category.Damage)));
				}
			}

			return new GameActionBundle(actions.ToArray());
		}
	}
}
