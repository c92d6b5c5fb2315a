/*
 * Extends the basic entity attack. When the hit does not kill and the defender is not immobilized,
 * an anchor entity is spawned on the target tile for the attacker's team and dropped onto that
 * tile's static blocker. The bundle holds the combat first, then the spawn, then the anchor drop.
 */
using System.Collections.Generic;

namespace ActionCreators
{
    [System.Serializable]
    public class IceBreakerAttack_Entity : BasicAttack_Entity
    {
        public override GameActionObjectBase CreateAction(BaseTile location)
        {
            List<GameActionObjectBase> gameActions = new List<GameActionObjectBase>();

            GameActionCombat gameActionCombat = base.CreateAction(location) as GameActionCombat;
            gameActions.Add(gameActionCombat);

            // Kill shots and immobilized defenders get the plain combat only.
            if (!gameActionCombat.IsKillShot())
            {
                if (BaseEntity.GetEntityFromID(gameActionCombat.m_defenderID).GetCopyOfPathfindingInfo().m_isImmobilized == false)
                {
                    // Spawn id passed to GameActionSpawn for the anchor.
                    const int anchorID = 8;
                    GameActionSpawn gameActionSpawn = new GameActionSpawn(location.Index, m_base.GetTeamIndex(), anchorID);
                    gameActions.Add(gameActionSpawn);

                    GameActionDropAnchor gameActionDropAnchor = new GameActionDropAnchor(location.StaticBlocker.GUID, gameActionSpawn.PrimaryEntityID);
                    gameActions.Add(gameActionDropAnchor);
                }
            }

            return new GameActionBundle(gameActions.ToArray());
        }
    }
}
