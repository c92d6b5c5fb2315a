/*
 * Plays a nautilus attack. The unit turns to the defender, plays one of four attack clips chosen
 * by whether and where it teleported, then plays a surfacing clip before completing.
 * RotationComplete picks the clip and hides the label, while PerformHitReactOnTarget spawns the
 * hit effect and starts attack resolution. CustomUpdate moves from the attack phase to surfacing
 * and from surfacing to completion. SkipToEnd resolves everything at once through WrapUp.
 */
using UnityEngine;

public class NautilusAttackExecutor : ActionExecutor_BaseEntity
{
    [SerializeField]
    private AnimationClip m_surface;
    [SerializeField]
    private AnimationClip m_normalAttack;
    [SerializeField]
    private AnimationClip m_normalAttackHigh;
    [SerializeField]
    private AnimationClip m_noMoveAttack;
    [SerializeField]
    private AnimationClip m_normalAttackShort;

    private GameActionBaseEntityCombat m_combatAction;
    private GameActionTeleport m_teleportAction;
    /// <summary>
    /// Null until the turn finishes, and CustomUpdate does nothing while it is null; holding
    /// m_surface marks the second phase.
    /// </summary>
    private AnimationClip m_chosenAnimation;

    private LabelComponent2 m_labelComponent;
    /// <summary>
    /// Makes sure the label is re-enabled only once after surfacing.
    /// </summary>
    private bool m_turnedPipsBackOn;

    public override void ExecuteAction(GameAction[] actions)
    {
        m_combatAction        = null;
        m_teleportAction      = null;
        m_chosenAnimation     = null;
        m_turnedPipsBackOn    = false;

        GetActionsOfTypeAndStoreOthers<GameActionBaseEntityCombat, GameActionTeleport>(actions, out m_combatAction, out m_teleportAction);

        m_labelComponent     =  m_base.GetComponent<LabelComponent2>();
        Quaternion rotation  = Quaternion.LookRotation(m_combatAction.m_defenderTile.transform.position - m_base.transform.position);
        // RotationComplete runs when the turn ends.
        RotateTo(rotation.eulerAngles, string.Empty, "RotationComplete");
    }

    /// <summary>
    /// Called when the unit has finished rotating towards the defender's tile.
    /// </summary>
    void RotationComplete()
    {
        // Returns if the action was already cleared, as it is after SkipToEnd.
        if (m_combatAction == null) return;

        if (m_teleportAction != null)
        {
            // Teleporting onto the defender's own tile uses the short clip. Teleporting elsewhere
            // uses the water or the high clip, depending on the defender tile. No teleport uses
            // the stationary clip.
            if (m_teleportAction.m_destinationTileID == m_combatAction.m_defenderTileIndex)
            {
                m_chosenAnimation = m_normalAttackShort;
            }
            else if (m_combatAction.m_defenderTile.IsWater())
            {
                m_chosenAnimation = m_normalAttack;
            }
            else
            {
                m_chosenAnimation = m_normalAttackHigh;
            }
        }
        else
        {
            m_chosenAnimation = m_noMoveAttack;
        }

        // The label stays hidden until the surfacing clip has finished.
        m_labelComponent.enabled = false;

        PlaySound("attack");
        m_animation.Play(m_chosenAnimation.name);
    }

    void PerformHitReactOnTarget()
    {
        BaseEntity target = BaseEntity.GetEntityFromID(m_combatAction.m_defenderID);
        // The effect depends on whether this shot kills the defender.
        GameObject effectToBeInstantiated = BaseEntity.GetEntityFromID(m_combatAction.m_defenderID).GetAppropriateHitEffect(m_combatAction.IsKillShot());
        Instantiate(effectToBeInstantiated, target.GetVisualPosition(), target.transform.rotation);
        
        // Do the attack resolution straight away
        StartCoroutine(HandleAttackResolution(m_combatAction));
    }


    public override void CustomUpdate()
    {
        // Nothing happens until RotationComplete has chosen a clip.
        if (m_chosenAnimation == null) return;

        // If we haven't started resurfacing yet...
        if (m_chosenAnimation != m_surface)
        {
            // Resolve the attack when the action is complete.
            System.Action resolveAttackGoDown = delegate()
            {
                if (m_teleportAction != null && 
                    !m_teleportAction.VisualActionCompleted)
                {
                    m_teleportAction.PerformVisualAction();
                }
                
                // Proceed to resurface.
                m_chosenAnimation = m_surface;
                m_animation.Play(m_chosenAnimation.name);
                // Sampling applies the surfacing clip's first frame at once.
                m_animation.Sample();
            };

            // The short clip waits for the combat result, not the clip's playback time, before
            // surfacing.
            if (m_chosenAnimation == m_normalAttackShort)
            {
                if (m_combatAction.VisualActionCompleted)
                {
                    resolveAttackGoDown();
                }
                return;
            }

            // Other attack clips hand over once their playback time reaches the clip length.
            if (m_animation[m_chosenAnimation.name].time >= m_animation[m_chosenAnimation.name].length)
            {
                resolveAttackGoDown();
            }
        }
        else if (!m_animation.isPlaying)
        {
            // The label is restored as soon as surfacing ends, but completion waits until the
            // combat visual action is done.
            if (m_turnedPipsBackOn == false)
            {
                m_labelComponent.enabled = true;
                m_labelComponent.Update();
                m_turnedPipsBackOn = true;
            }
            if (m_combatAction.VisualActionCompleted)
            {
                FinishUpAnimation();
                CompleteAdditionalActions();
                m_actionCompleted = true;
            }
        }
    }

    public override void SkipToEnd()
    {
        m_audio.StopAllSounds();
        // Skipping resolves the attack and any pending teleport before WrapUp restores the label
        // and clears state.
        SkipAttackResolution(m_combatAction);
        if (m_teleportAction != null && !m_teleportAction.VisualActionCompleted) { m_teleportAction.PerformVisualAction(); }
        WrapUp();
    }

    void FinishUpAnimation()
    {
        if (m_chosenAnimation != null)
        {
            StopAnimation(m_chosenAnimation.name);
            if (m_chosenAnimation == m_surface)
            {
                m_labelComponent.enabled = true;
                m_labelComponent.Update();
            }
        }
    }

    void WrapUp()
    {
        FinishUpAnimation();
        CompleteAdditionalActions();
        m_actionCompleted = true;
        
        m_combatAction       = null;
        m_teleportAction     = null;
        m_chosenAnimation    = null;

        // The label is re-enabled here whatever phase the skip interrupted.
        m_labelComponent.enabled = true;
        m_labelComponent.Update();
    }
} 
