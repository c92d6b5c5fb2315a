/*
 * A card attack that hits the target with the base attack, then deals fixed splash damage to each
 * neighbouring tile whose unit passes the splash filter, and bundles all combat actions into one.
 */
using System;
using System.Collections.Generic;
using ActionCreators;
using ActionTargeters;
using UnityEngine;

namespace ActionCreators
{
	[Serializable]
	public class BombAOEAttack_Card : BasicAttack<BaseCard>
	{
		[SerializeField]
		private TileFilters.UnitOnTile m_splashFilter = new TileFilters.UnitOnTile();
		[SerializeField]
		private int m_splashDamage = 1;

		public override GameActionObjectBase CreateAction(BaseTile location)
		{
			List<GameActionObjectBase> actions = new List<GameActionObjectBase>();
			actions.Add(base.CreateAction(location));

			foreach (BaseTile tile in location.Neighbors.Values)
			{
				if (tile == location)
				{
					continue;
				}

				if (!m_splashFilter.ValidateTile(tile, TileFilters.SpecialTiles.NoTeamIndex))
				{
					continue;
				}

				// Splash uses m_splashDamage as is, with no stat modifier, and is aimed at the
				// tile's static blocker.
				actions.Add(new GameActionCombat(tile.StaticBlocker.GUID, tile.Index, m_splashDamage));
			}

			return new GameActionBundle(actions.ToArray());
		}
	}
}
