using UnityEngine;

/// <summary>
/// Handles healing another unit with the Apotheferry, rotating and firing projectiles towards the target. 
/// </summary>
public class ApothoferryHealExecutor : ActionExecutor_BaseEntity
{
    [SerializeField]
    private AnimationClip m_healAnimation;
    [SerializeField]
    private GameObject m_healExplosion;

    private GameActionRestoreHealth m_gameActionRestoreHealth;
    
    public override void ExecuteAction(GameAction[] actions)
    {
        
        // Nothing below checks for null, so a restore health action must be among the given
        // actions.
        GetActionsOfTypeAndStoreOthers(actions, out m_gameActionRestoreHealth);

        BaseEntity healedEntity = BaseEntity.GetEntityFromID(m_gameActionRestoreHealth.m_healedEntityID);
        
        // RotationComplete is passed by name as the rotation callback, so renaming it breaks that
        // callback silently.
        RotateTo(Quaternion.LookRotation(healedEntity.transform.position - m_base.transform.position).eulerAngles, string.Empty, "RotationComplete");
    }
    
    /// <summary>
    /// Plays the heal animation.
    /// </summary>
    private void RotationComplete()
    {
        // The action is cleared on completion or skip, so a rotation callback that arrives late is
        // ignored.
        if (m_gameActionRestoreHealth == null) { return; }
		
        PlaySound("special");
        m_animation.CrossFade(m_healAnimation.name);
    }
    
    /// <summary>
    /// Fires the heal projectile at the heal animation event.
    /// </summary>
    /// <param name="myEvent">The animation event.</param>
    private void FireHealEffect(AnimationEvent myEvent)
    {
        // FireHealEffect and FireHealAbility are called by animation events on the heal clip, so
        // the clip's event names and parameters must match. The string parameter names a bone, and
        // the object parameter must be the projectile prefab.
        Transform spawnTransform = GetComponent<ActionHooks>().GetBone(myEvent.stringParameter);
        
        BaseEntity healTarget = BaseEntity.GetEntityFromID(m_gameActionRestoreHealth.m_healedEntityID);
        ShotInfo shotInfo = new ShotInfo()
        {
            m_lobHeight = 1.3f,
            m_shotTime = 1.0f,
            m_destination = healTarget.GetVisualPosition()
        };
        ProjectileInfo pi = CreateProjectile(spawnTransform, (GameObject)myEvent.objectReferenceParameter);
        // This shot is only cosmetic and cleans itself up on arrival; the heal itself is performed
        // only by the shot fired from FireHealAbility.
        ShootProjectile(shotInfo, pi.cannonballRoot, "CleanupProjectile", pi);
    }
    
    /// <summary>
    /// Fires the projectile and performs the heal at the end. 
    /// </summary>
    /// <param name="myEvent">The animation event.</param>
    private void FireHealAbility( AnimationEvent myEvent )
    {
        Transform spawnTransform = GetComponent<ActionHooks>().GetBone(myEvent.stringParameter);

        BaseEntity healTarget = BaseEntity.GetEntityFromID(m_gameActionRestoreHealth.m_healedEntityID);
        ShotInfo shotInfo = new ShotInfo()
        {
            m_lobHeight = 1.3f,
            m_shotTime = 1.0f,
            m_destination = healTarget.GetVisualPosition()
        };
        ProjectileInfo pi = CreateProjectile(spawnTransform, (GameObject)myEvent.objectReferenceParameter);
        pi.hitEffect = m_healExplosion;
        ShootProjectile(shotInfo, pi.cannonballRoot, "FinishHealing", pi );
    }

    /// <summary>
    /// Finish the heal ability, actually performing the heal.
    /// </summary>
    /// <param name="info">The heal projectile.</param>
    private void FinishHealing(ProjectileInfo info)
    {
        // The projectile is cleaned up before the heal is applied, and the order is the same
        // whichever shot arrives.
        CleanupProjectile(info);
        m_gameActionRestoreHealth.PerformVisualAction();
    }
    
    /// <summary>
    /// Custom update is only used to to let the execution manager know we finished.
    /// </summary>
    public override void CustomUpdate()
    {
        if ( m_gameActionRestoreHealth != null && m_gameActionRestoreHealth.VisualActionCompleted )
        {
            CompleteAdditionalActions();
            m_actionCompleted = true;
            m_gameActionRestoreHealth = null;
        }
    }
    
    /// <summary>
    /// Skips to the end of the action.
    /// </summary>
    /// <remarks>
    /// Stop the animation, heal the restore health action, cleanup any projectiles.
    /// </remarks>
    public override void SkipToEnd()
    {
        // Unlike CustomUpdate, this path does not check the action for null, so it must not run a
        // second time after completion.
        StopAnimation(m_healAnimation.name);
        if ( !m_gameActionRestoreHealth.VisualActionCompleted )
        {
            m_gameActionRestoreHealth.PerformVisualAction();
        }
        CleanupAllProjectiles();
        CompleteAdditionalActions();
        m_actionCompleted = true;
        m_gameActionRestoreHealth = null;
    }
}
