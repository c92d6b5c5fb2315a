/*
 * Builds the bundle for this triggered effect. Within m_range of the given tile, enemy entities
 * with a HealthFacet take m_damage and damaged friendly ones regain m_healing; then the owning
 * entity is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ActionCreators;

namespace ActionCreators
{
    [Serializable]
    public class ApotheferryDeathActionCreator : ActionCreator<BaseEntity, INoStatInfo>
    {
        /// <summary>
        /// Serialized defaults are range 1, damage 2 and healing 5, and each can be changed per
        /// instance.
        /// </summary>
        [SerializeField]
        int m_range = 1;
        [SerializeField]
        int m_damage = 2;
        [SerializeField]
        int m_healing = 5;

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            List<GameAction> actions = new List<GameAction>();
            List<BaseTile> tilesInRange = Singleton<HexWorld>.Instance.GetTilesInRange(tile, m_range, true);
            for (var i = 0; i < tilesInRange.Count; i++)
            {
                BaseEntity entity = tilesInRange[i].StaticBlocker;
                // Tiles without a static blocker, or whose blocker has no HealthFacet, are
                // skipped.
                if (entity == null)
                {
                    continue;
                }

                HealthFacet healthFacet = entity.GetComponent<HealthFacet>();
                if (healthFacet == null)
                {
                    continue;
                }

                if (entity.Team != m_base.Team)
                {
                    actions.Add(new GameActionCombat(entity.GUID, tilesInRange[i].Index, m_damage));
                }
                else if (entity.Team == m_base.Team && healthFacet.IsDamaged())
                {
                    actions.Add(new GameActionRestoreHealth(entity.GUID, -1, m_healing));
                }
            }

            // Removal is appended last so it follows every area effect in the bundle.
            actions.Add(new GameActionRemoveEntity(m_base.GUID));

            return new GameActionBundle(actions.ToArray());
        }
    }
}
