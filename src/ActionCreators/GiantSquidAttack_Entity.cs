/*
 * Attacks the target with the base attack, then hits every other neighbour of the attacker's own
 * tile whose unit passes the filter. Each of these hits does m_splashDamage plus the attacker's
 * damage modifier, for example 1 + 2 = 3.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ActionCreators
{
    [Serializable]
    public class GiantSquidAttack_Entity : BasicAttack_Entity
    {
        [SerializeField]
        private TileFilters.UnitOnTile m_filter = new TileFilters.UnitOnTile();
        [SerializeField]
        private int m_splashDamage = 1;

        public override GameActionObjectBase CreateAction(BaseTile location)
        {
            List<GameActionObjectBase> actions = new List<GameActionObjectBase>();
            actions.Add(base.CreateAction(location));
        
			foreach(BaseTile tile in m_base.Tile.Neighbors.Values)
			{
				// The main target is skipped so it does not also take splash damage.
				if(tile == location)
				{
					continue;
				}

				if(!m_filter.ValidateTile(tile, TileFilters.SpecialTiles.NoTeamIndex))
				{
					continue;
				}

				actions.Add(new GameActionBaseEntityCombat(m_base.GUID, m_base.Tile.Index, tile.StaticBlocker.GUID, tile.Index, m_splashDamage + m_base.GetStatModifier (BaseObject.Category.Damage)));
			}

            return new GameActionBundle(actions.ToArray());
        }
    }
}
