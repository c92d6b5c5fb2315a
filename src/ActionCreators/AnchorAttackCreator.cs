/*
 * Builds an anchor attack as one bundle: the basic attack, plus a slide of the target when it
 * survives and stands more than one hex away. The slide follows the hex direction between the
 * target's tile and the attacker's tile, by the parent's push total.
 */
using UnityEngine;
using ActionCreators;
using System;
using System.Collections.Generic;

namespace ActionCreators
{
    [Serializable]
    public class AnchorAttackCreator : BasicAttack_Entity
    {
        /// <summary>
        /// The push creator shares the attack's parent through Initialize.
        /// </summary>
        [SerializeField]
        PushMovement_Entity m_pushMovement = new PushMovement_Entity();

        public override void Initialize(BaseBehaviour<BaseEntity> parent)
        {
            base.Initialize(parent);
            m_pushMovement.Initialize(parent);
        }

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            List<GameActionObjectBase> objectList = new List<GameActionObjectBase>();
            GameActionObjectBase attackAction = base.CreateAction(tile);
            objectList.Add(attackAction);
            GameActionCombat gameActionCombat = attackAction as GameActionCombat;
            // A killing attack returns at once with no push; the as-cast expects the base attack
            // to be a GameActionCombat.
            if (gameActionCombat.IsKillShot())
            {
                return new GameActionBundle(objectList.ToArray());
            }

            if (Singleton<HexWorld>.Instance.HexDistance(tile, m_base.Tile) > 1)
            {
                HexDirection direction = Singleton<HexWorld>.Instance.HexDirectionBetweenTiles(tile, m_base.Tile);
                BaseTile targetTile = HexWorld.SlideEntity(tile.StaticBlocker, direction, m_pushMovement.m_parent.GetPushTotal(), true);

                // The push is added only when SlideEntity finds a destination, and its target is
                // set just before the push is built.
                if (targetTile != null)
                {
                    m_pushMovement.m_currentTarget = tile.StaticBlocker;
                    objectList.Add(m_pushMovement.CreateAction(targetTile));
                }
            }

            return new GameActionBundle(objectList.ToArray());
        }
    }
}
