/*
 * Pairs a targeter for tiles holding at least two MineComponent occupants with a creator that
 * detonates a mine combo. The creator looks for another non-blocking occupant carrying MineCombo.
 * It then damages each adjacent static blocker that has a HealthFacet and removes both mines; with
 * no partner it returns null.
 */
using ActionTargeters;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ActionTargeters
{
    [System.Serializable]
    public class ContainsAtLeastTwoMineCombos_Entity : ContainsAtLeastTwoComponentsOnTile_Entity<MineComponent>
    {
    }
}

namespace ActionCreators
{
    [System.Serializable]
    public class MineComboCreator : ActionCreator<BaseEntity, INoStatInfo>
    {
        [SerializeField]
        private int m_damage = 2;

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            BaseEntity mineOccupant = null;
            // Only the first matching partner is used; any further mines on the tile stay.
            foreach (BaseEntity occupant in tile.NonBlockingOccupants)
            {
                if (occupant == m_base) //Ignore self
                    continue;
                if (occupant.GetComponent<MineCombo>() != null)
                {
                    mineOccupant = occupant;
                    break;
                }
            }
            if (mineOccupant == null)
                return null;
            List<GameActionObjectBase> gameActions = new List<GameActionObjectBase>();
            // Blockers without a HealthFacet are skipped, and neighbour tiles without a static
            // blocker get no action.
            foreach (BaseTile neighbor in tile.Neighbors.Values)
            {
                if (neighbor.StaticBlocker != null && neighbor.StaticBlocker.GetComponent<HealthFacet>() != null)
                {
                    gameActions.Add(new GameActionCombat(neighbor.StaticBlocker.GUID, neighbor.Index, m_damage));
                }
            }
            // The removals come after all damage actions in the bundle.
            gameActions.Add(new GameActionRemoveEntity(m_base.GUID));
            gameActions.Add(new GameActionRemoveEntity(mineOccupant.GUID));
            return new GameActionBundle(gameActions.ToArray());
        }
    }
}
