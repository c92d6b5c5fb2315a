/*
 * Builds a mine's attack: if the target tile's static blocker passes the unit filter, the base
 * attack is bundled with removing the entity m_base.GUID; otherwise no action is returned.
 */
using UnityEngine;
using System;

namespace ActionCreators
{
	[Serializable]
	public class MineAttack_Entity : BasicAttack_Entity 
	{
		[SerializeField] TileFilters.UnitOnTile m_filter = new TileFilters.UnitOnTile();

		public override GameActionObjectBase CreateAction(BaseTile location)
		{
			if(location.StaticBlocker != null && m_filter.ValidateEntity(location.StaticBlocker))
			{
				// Make the mine attack and remove ourself.
				return new GameActionBundle(new GameActionObjectBase[]{ base.CreateAction(location), 
					new GameActionRemoveEntity( m_base.GUID ) });
			}
			else
			{
				return null;
			}
		}
	}
}
