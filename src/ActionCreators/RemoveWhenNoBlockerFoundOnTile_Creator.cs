/*
 * Expires its entity when the checked tile has no static blocker. When m_requireOriginalBlocker is
 * set, it also expires the entity if the blocker differs from the one present when the entity
 * first arrived on a tile.
 */
using ActionTargeters;
using UnityEngine;

namespace ActionCreators
{
    public class RemoveWhenNoBlockerFoundOnTile_Creator : ActionCreator<BaseEntity, INoStatInfo>
    {
        /// <summary>
        /// Captured once, from the first OnTileChanged after Initialize. It stays null if that
        /// event never fires, so with the requirement set, any blocker then counts as different.
        /// </summary>
        private BaseEntity m_originalBlocker;
        [SerializeField]
        private bool m_requireOriginalBlocker = true;

        public override void Initialize(BaseBehaviour<BaseEntity> parent)
        {
            base.Initialize(parent);

            m_base.OnTileChanged += AssignOriginalBlocker;
        }

        private void AssignOriginalBlocker(BaseTile newTile)
        {
            m_originalBlocker = newTile.StaticBlocker;
            // Unsubscribing keeps later tile changes from overwriting the recorded blocker.
            m_base.OnTileChanged -= AssignOriginalBlocker;
        }

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            if (tile.StaticBlocker == null || (m_requireOriginalBlocker == true && tile.StaticBlocker != m_originalBlocker))
            {
                ExpireComponent expire = m_base.GetComponent<ExpireComponent>();
                return new GameActionExpire(m_base, expire.m_numTurns);
            }
            return null;
        }
    }
}
