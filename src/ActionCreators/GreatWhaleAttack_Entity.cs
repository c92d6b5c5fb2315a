/*
 * Attacks the target, then swaps places with it if it survives and is mobile, or moves into its
 * tile if the attack kills it. A surviving immobilized target leaves both units where they are.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ActionCreators
{
	[Serializable]
	public class GreatWhaleAttack_Entity : BasicAttack_Entity
	{
		public override GameActionObjectBase CreateAction(BaseTile location)
		{
			List<GameActionObjectBase> actions = new List<GameActionObjectBase>();
			GameActionObjectBase baseGameActionAttack = base.CreateAction(location);
			actions.Add(baseGameActionAttack);

			GameActionCombat thisCombatAction = baseGameActionAttack as GameActionCombat;

			// The swap pairs the attacker with the target's tile and the target with the
			// attacker's tile in one action.
			if(!thisCombatAction.IsKillShot() && !location.StaticBlocker.GetCopyOfPathfindingInfo().m_isImmobilized)
			{
				List<Tuple<BaseEntity, BaseTile>> tileMoves = new List<Tuple<BaseEntity, BaseTile>>();
				tileMoves.Add(new Tuple<BaseEntity, BaseTile>(m_base, location));
				tileMoves.Add(new Tuple<BaseEntity, BaseTile>(location.StaticBlocker, m_base.Tile));

				actions.Add(new GameActionMultipleSwaps(tileMoves));	
			}
			else if(thisCombatAction.IsKillShot())
			{
				// On a kill the attacker teleports onto the target's tile.
				actions.Add(new GameActionTeleport(m_base, m_base.Tile, location));
			}

			return new GameActionBundle(actions.ToArray());
		}
	}
}
