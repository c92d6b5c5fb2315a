/*
 * Removes every occupant of the target tile that reports itself as a persistent curse effect, and
 * returns an empty bundle if there is none.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace ActionCreators
{
	[System.Serializable]
	public class DispelActionCreator : ActionCreator<BaseCard, INoStatInfo>
	{
		public override GameActionObjectBase CreateAction(BaseTile tile)
		{
			List<GameAction> actions = new List<GameAction>();
			foreach(BaseEntity occupant in tile.Occupants.Where((BaseEntity occupant) => { return occupant.IsPersistantCurseEffect(); }))
			{
				actions.Add(new GameActionRemoveEntity(occupant.GUID));
			}
			return new GameActionBundle(actions.ToArray());
		}
	}
}
