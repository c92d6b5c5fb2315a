/*
 * Plays a ricocheting cannon shot: one cannonball travels from the attacker through each defender
 * of the combat actions in turn, resolving each attack as it lands, and may make one extra hop to
 * a free neighboring tile. ExecuteAction separates the combat actions and hands the first one,
 * with all non-combat actions, to the FireCannons base. The FireBounce animation event creates the
 * projectile and starts the chain. Bounce then runs once per arrival, steered by m_targetIndex,
 * which it advances and GetTarget reads. CustomUpdate waits until every attack's visual is
 * complete before finishing.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[AddComponentMenu("AgeOfBooty/Executors/BounceAttackExecutor")]
public class BounceAttackExecutor : FireCannons
{
    /// <summary>
    /// The extra ricochet after the last defender is tried only when the attack count is below
    /// this; with 3, chains of one or two attacks get it and a chain of three does not.
    /// </summary>
    public int m_maxChainNum = 3;
    
    /// <summary>
    /// Combat actions in hit order; index 0 is also passed to the base class.
    /// </summary>
    private List<GameActionBaseEntityCombat> m_attacks;
    /// <summary>
    /// Defender tile of each attack, parallel to m_attacks, so Bounce can work out directions
    /// between consecutive targets.
    /// </summary>
    private BaseTile[] m_hitTiles;
    private BaseTile m_attackerTile;

    /// <summary>
    /// Position in the chain: 0 after ExecuteAction, -1 while the ball is still at the attacker,
    /// then the index of the attack the ball is flying toward or has just reached.
    /// </summary>
    private int m_targetIndex;
    [SerializeField]
    private GameObject m_bigSplashPrefab;

    protected override BaseEntity GetTarget()
    {
        // Reads the current chain index, so until FireBounce runs it names the first defender.
        return BaseEntity.GetEntityFromID(m_attacks[m_targetIndex].m_defenderID);
    }

    private void AddNeighbor(List<HexDirection> directions, BaseTile tile, HexDirection direction)
    {
        // Only directions that have a neighbor are kept, so Bounce can index Neighbors with any
        // kept direction without a missing-key failure.
        if (tile.Neighbors.ContainsKey(direction))
            directions.Add(direction);
    }

    public override void ExecuteAction(GameAction[] actions)
    {
        m_targetIndex = 0;

        m_attacks = new List<GameActionBaseEntityCombat>();
        var otherActions = new List<GameAction>();

        foreach (var action in actions)
        {
            if (action is GameActionCombat)
            {
                m_attacks.Add(action as GameActionBaseEntityCombat);
                // Only the first combat action joins the actions passed to the base; later ones
                // are resolved here as the ball reaches them.
                if(m_attacks.Count == 1)
                    otherActions.Add(action);
            }
            else
                otherActions.Add(action);
        }

        // Requires at least one combat action; with none, m_attacks[0] throws.
        m_attackerTile = m_attacks[0].AttackerTile;

        m_hitTiles = new BaseTile[m_attacks.Count];
        for (int i = 0; i < m_hitTiles.Length; i++)
        {
            m_hitTiles[i] = m_attacks[i].m_defenderTile;
        }

        base.ExecuteAction(otherActions.ToArray());
    }

    public override void SkipToEnd()
    {
        base.SkipToEnd();

        // Starts at 1 because attack 0 went to base.ExecuteAction with the other actions; only
        // unfinished later attacks are skipped here.
        for (int i = 1; i < m_attacks.Count; i++)
        {
            if (!m_attacks[i].VisualActionCompleted)
                SkipAttackResolution(m_attacks[i]);
        }
    }

    private class BouncingCannonballInfo
    {
        public ProjectileInfo projectileInfo;
        public HexDirection previousDirection;
    }

    private void FireBounce(AnimationEvent myEvent)
    {
        // The event's string names the bone to spawn from, and its object reference is the
        // cannonball prefab.
        var spawnLocation = GetComponent<ActionHooks>().GetBone(myEvent.stringParameter);
        ProjectileInfo info = CreateProjectile(spawnLocation, myEvent.objectReferenceParameter as GameObject);


        var firstTargetTile = m_hitTiles[0];
        // With -1 the first Bounce call treats the ball as sitting at the attacker: it resolves
        // nothing, raises the index to 0 and fires at the first defender.
        m_targetIndex = -1;

        Bounce(new BouncingCannonballInfo()
        {
            projectileInfo = info,
            previousDirection = Singleton<HexWorld>.Instance.HexDirectionBetweenTiles(m_attackerTile , firstTargetTile)
        });
    }

    private void Bounce(BouncingCannonballInfo info)
    {
        // The ball's position on arrival, where this hit's effect is spawned.
        var oldSpawn = info.projectileInfo.cannonballRoot.transform.position;

        BaseTile currentTarget = null;
       
        if (m_targetIndex >= 0)
        {
            if (m_targetIndex < m_attacks.Count)
            {
                currentTarget = m_hitTiles[m_targetIndex];
                // Resolution starts as the ball lands on each defender, so three attacks resolve
                // one per hop.
                StartCoroutine(HandleAttackResolution(m_attacks[m_targetIndex]));
            }

            if (info.projectileInfo.hitEffect != null)
            {
                // hitEffect was chosen when this hop was fired, for the defender just reached.
                GameObject hitEffect = Instantiate(info.projectileInfo.hitEffect, oldSpawn, Quaternion.identity) as GameObject;

                FXHolder.AddFX(hitEffect.transform);
            }
        }
        else
        {
            currentTarget = m_attackerTile;
        }

        m_targetIndex++;

        // Example with two attacks and m_maxChainNum 3: index -1 fires at defender 0, index 0
        // resolves it and fires at defender 1, and index 1 resolves that and reaches 2. Since 2
        // equals the count and is below 3, a free hop is tried.
        if (m_targetIndex < m_attacks.Count)
        {
            var newTargetTile = m_hitTiles[m_targetIndex];

            var newShotInfo = new ShotInfo()
            {
                m_lobHeight = 1.3f,
                m_shotTime = 1.0f,
                m_destination = BaseEntity.GetEntityFromID(m_attacks[m_targetIndex].m_defenderID).GetVisualPosition(),
            };

            // Stored for the next target now; the next Bounce call spawns it when the ball arrives
            // there.
            info.projectileInfo.hitEffect = BaseEntity.GetEntityFromID(m_attacks[m_targetIndex].m_defenderID).GetAppropriateHitEffect(m_attacks[m_targetIndex].IsKillShot());

            // Passes the name "Bounce" and the state for the next hop, including the direction
            // from the tile just hit to the next one.
            ShootProjectile(newShotInfo, info.projectileInfo.cannonballRoot, "Bounce",
                new BouncingCannonballInfo()
                {
                    projectileInfo = info.projectileInfo,
                    previousDirection = Singleton<HexWorld>.Instance.HexDirectionBetweenTiles(currentTarget, newTargetTile)
                });
        }
        else if (m_targetIndex == m_attacks.Count)
        { 
            //try to fire again
            if (m_targetIndex < m_maxChainNum)
            {
                // Candidates in priority order: straight ahead along the incoming direction, the
                // two turns off it, then the two back-diagonals; straight back is never tried.
                var dirList = new List<HexDirection>();
                AddNeighbor(dirList, currentTarget, info.previousDirection);
                AddNeighbor(dirList, currentTarget, Util.GetNextClockwise(info.previousDirection));
                AddNeighbor(dirList, currentTarget, Util.GetNextCounterClockwise(info.previousDirection));
                AddNeighbor(dirList, currentTarget, Util.GetNextClockwise(HexWorld.GetOppositeDirection(info.previousDirection)));
                AddNeighbor(dirList, currentTarget,  Util.GetNextCounterClockwise(HexWorld.GetOppositeDirection(info.previousDirection)));

                foreach (var direction in dirList)
                {
                    // Takes the first candidate with no static blocker; if every candidate is
                    // blocked, no shot is fired here.
                    if (currentTarget.Neighbors[direction].StaticBlocker == null)
                    {
                        var secondTime = currentTarget.Neighbors[direction];

                        var newShotInfo = new ShotInfo()
                        {
                            m_lobHeight = 1.3f,
                            m_shotTime = 1.0f,
                            m_destination = currentTarget.Neighbors[direction].transform.position
                        };

                        // Water tiles get the large splash, other tiles their own collateral
                        // damage prefab.
                        info.projectileInfo.hitEffect = secondTime.IsWater() ? m_bigSplashPrefab : secondTime.GetCollateralDamagePrefab();

                        // This last hop passes "FinishBouncing" where defender hops pass "Bounce",
                        // and no attack is resolved at the free tile.
                        ShootProjectile(newShotInfo, info.projectileInfo.cannonballRoot, "FinishBouncing", info.projectileInfo);
                        break;
                    }
                }
            }
            else
            {
                FinishBouncing(info.projectileInfo);
            }
        }
        else
        {
            FinishBouncing(info.projectileInfo);
        }
    }

    protected void FinishBouncing(ProjectileInfo info)
    {
        CleanupProjectile(info);
    }
    
    public override void CustomUpdate()
    {
        bool incompleteAction = false;

        foreach (var action in m_attacks)
        {
            if (!action.VisualActionCompleted)
            {
                incompleteAction = true;
                break;
            }
        }

        if (!incompleteAction)
        {
            // Runs only once every attack, attack 0 included, reports its visual complete;
            // m_attacks is dropped afterwards.
            CompleteAdditionalActions();
            m_attacks = null;
            m_actionCompleted = true;
        }
    }
}
