using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Executor for the Apotheferry Death Explosion ability.
/// It spawns an explosion at the ship and fires damage and heal projectiles at their targets.
/// </summary>
public class ApotheferryDeathExplosionExecutor : ActionExecutor_BaseEntity
{
    [SerializeField]
    private GameObject m_damageSquirt;
    [SerializeField]
    private GameObject m_damageSquirtHit;
    [SerializeField]
    private GameObject m_healSquirt;
    [SerializeField]
    private GameObject m_healSquirtHit;

    [SerializeField]
    private float m_delay = 1f;
    [SerializeField]
    private FxHandle m_fxHandle;

    /// <summary>
    /// Both lists are rebuilt on every ExecuteAction and set to null once the executor completes or
    /// is skipped.
    /// </summary>
    private List<GameActionCombat> m_combatActions;
    private List<GameActionRestoreHealth> m_healActions;
    
    public override void ExecuteAction(GameAction[] actions)
    {
        m_combatActions = new List<GameActionCombat>();
        m_healActions = new List<GameActionRestoreHealth>();
        
        List<GameAction> actionsToStore = new List<GameAction>();
        
        // Divy up the actions: combat and heal actions become projectiles, the rest are stored.
        foreach (GameAction action in actions)
        {
            if (action is GameActionCombat)
            {
                m_combatActions.Add(action as GameActionCombat);
            }
            else if (action is GameActionRestoreHealth)
            {
                m_healActions.Add(action as GameActionRestoreHealth);
            }
            else
            {
                actionsToStore.Add(action);
            }
        }
        StoreAdditionalActions(actionsToStore.ToArray());
        StartCoroutine(DoEffectSequence());
    }

    IEnumerator DoEffectSequence()
    {
        // The explosion and every projectile wait this long, so the skip path may run before
        // anything has spawned.
        yield return new WaitForSeconds(m_delay);
      
        // Spawn an explosion at the ship position.
        GameObject.Instantiate(Singleton<PrefabManager>.Instance.m_shipKillDefault, transform.transform.position, transform.rotation);
        
        // Iterate over all the combat actions, spawning projectiles.
        System.Action<GameObject, GameObject, int, GameAction> setupProjectile = (projectilePrefab, hitPrefab, targetEntityId, action) =>
        {
            BaseEntity target = BaseEntity.GetEntityFromID(targetEntityId);
            ShotInfo shotInfo = new ShotInfo()
            {
                m_lobHeight = 1.3f,
                m_shotTime = 1.0f,
                m_destination = target.GetVisualPosition()
            };
            // Each shot gets a random delay of 0 to 0.5 s, so projectiles leave at staggered times
            // rather than all at once.
            shotInfo.m_shotDelay = UnityEngine.Random.Range(0f, 0.5f);
            ProjectileInfo pi = CreateProjectile(transform, projectilePrefab);
            pi.hitEffect = hitPrefab;
            pi.gameAction = action;
            // FinishShot is named as a string and found by name, so renaming that method breaks
            // the hit callback without a compile error.
            ShootProjectile(shotInfo, pi.cannonballRoot, "FinishShot", pi);
        };
        
        // Combat actions
        foreach (GameActionCombat combatAction in m_combatActions)
        {
            setupProjectile(m_damageSquirt, m_damageSquirtHit, combatAction.m_defenderID, combatAction);
        }
        // Heal actions
        foreach (GameActionRestoreHealth healAction in m_healActions)
        {
            setupProjectile(m_healSquirt, m_healSquirtHit, healAction.m_healedEntityID, healAction);
        }
        
        // The effect is stopped right after the shots are queued, without waiting for the
        // projectiles to land.
        m_fxHandle.SetEmit(false, false);
    }
    
    /// <summary>
    /// Performs the action for when the projectile reaches its target.
    /// </summary>
    /// <param name="projectile">The projectile.</param>
    private void FinishShot(ProjectileInfo projectile)
    {
        // A skip may already have completed the action, so the hit only resolves it if it is still
        // pending.
        if (!projectile.gameAction.VisualActionCompleted)
        {
            GameActionCombat combatAction = projectile.gameAction as GameActionCombat;
            if (combatAction != null)
            {
                // Combat hits go through the shared attack resolution coroutine, while any other
                // action type just performs its visual action.
                StartCoroutine(HandleAttackResolution(combatAction));
            }
            else
            {
                projectile.gameAction.PerformVisualAction();
            }
        }

        CleanupProjectile(projectile);
    }

    /// <summary>
    /// This runs until both lists report completion, so an empty list counts as finished, and an
    /// action with no combat and no heal completes on the first update.
    /// </summary>
    public override void CustomUpdate()
    {
        // Wait till all our visuals are done before marking complete.
        if ( m_combatActions.All(action => action.VisualActionCompleted) )
        {
            if (m_healActions.All(action => action.VisualActionCompleted))
            {
                CompleteAdditionalActions();
                m_actionCompleted = true;
                m_combatActions = null;
                m_healActions = null;
            }
        }
    }
    
    /// <summary>
    /// Skips the executor to the end.
    /// </summary>
    /// <remarks>
    /// Resolve every combat action, perform every heal action, cleanup the projectiles and stop the effect sequence.
    /// </remarks>
    public override void SkipToEnd()
    {
        // This loop and the heal loop both read the lists, so SkipToEnd relies on ExecuteAction
        // having run and on the lists not yet being cleared.
        foreach (GameActionCombat action in m_combatActions)
        {
            SkipAttackResolution(action);
        }
        foreach (GameActionRestoreHealth action in m_healActions)
        {
            if (!action.VisualActionCompleted)
            {
                action.PerformVisualAction();
            }
        }
        CleanupAllProjectiles();
        // Coroutines are stopped after the actions are resolved, so a pending DoEffectSequence
        // cannot spawn projectiles for actions that are already finished.
        StopAllCoroutines();
        CompleteAdditionalActions();
        m_actionCompleted = true;
        m_combatActions = null;
        m_healActions = null;
    }
}
