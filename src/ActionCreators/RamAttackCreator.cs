/*
 * Attack that, unless it kills, slides the target's static blocker one push total in the direction
 * from attacker to target and appends the push built by the wrapped PushMovement_Entity. The
 * combat is not applied logically before the slide is computed.
 */
using System.Collections.Generic;

namespace ActionCreators
{
    [System.Serializable]
    public class RamAttackCreator : BasicAttack_Entity
    {
        /// <summary>
        /// Separate push creator set in the inspector; it needs Initialize with the same parent
        /// before CreateAction runs.
        /// </summary>
        [UnityEngine.SerializeField]
        private PushMovement_Entity m_pushMovement;

        public override void Initialize(BaseBehaviour<BaseEntity> parent)
        {
            base.Initialize(parent);

            // Without this the push creator's m_parent stays unset, and GetPushTotal below reads
            // it.
            m_pushMovement.Initialize(parent);
        }

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            List<GameActionObjectBase> gameActions = new List<GameActionObjectBase>();

            GameActionObjectBase gameActionCombat = base.CreateAction(tile);
            gameActions.Add(gameActionCombat);

            GameActionCombat combatAction = gameActionCombat as GameActionCombat;
            if (combatAction.IsKillShot())
                return new GameActionBundle(gameActions.ToArray());

            HexDirection direction = m_base.Tile.GetDirectionOfNeighbor(tile);

            // A null end tile adds no push, leaving only the combat in the bundle.
            BaseTile endTile = HexWorld.SlideEntity(tile.StaticBlocker, direction, m_pushMovement.m_parent.GetPushTotal(), true);
            if (endTile != null)
            {
                // The push creator reads its target from this field, so it is set just before its
                // CreateAction.
                m_pushMovement.m_currentTarget = tile.StaticBlocker;
                gameActions.Add(m_pushMovement.CreateAction(endTile));
            }

            return new GameActionBundle(gameActions.ToArray());
        }
    }
}
