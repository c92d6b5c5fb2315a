using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Performs an attack and a move at the same time.
/// </summary>
/// <remarks>
/// Queues up the attack with the corresponding animation if necessary.
/// </remarks>
[AddComponentMenu("AgeOfBooty/Executors/AttackAndMoveExecutor")]
public class AttackAndMoveExecutor : FireCannons
{
    [SerializeField]
    private AnimationClip m_longRangeAttack;

	private GameActionBaseEntityCombat m_combatAction;
	private GameActionMove m_moveAction;
    private ActionExecutor m_moveExecutor;

    /// <summary>
	/// Register animations
	/// </summary>
	public override void Start()
	{
		base.Start();
		// The long range clip is registered here so it can be swapped in by name once
		// ExecuteAction has run.
		RegisterAnimation(m_longRangeAttack, 0);
	}

    /// <summary>
    /// Executes the action.
    /// </summary>
    /// <param name="actions">The actions.</param>
    /// <remarks>
    /// Queue up the attack and the move and queue up the long range attack animation if going to attack at range.
    /// </remarks>
    public override void ExecuteAction(GameAction[] actions)
	{
        m_actionCompleted = false;
        m_moveAction = null;
        m_moveExecutor = null;
        // The combat action is required, since the base call and the distance check below use it
        // without a null check, while the move is optional.
        this.GetActionsOfTypeAndStoreOthers(actions, out m_moveAction, out m_combatAction);

        // Only the combat action goes to FireCannons, so the move is run separately by the
        // target's own move executor.
        base.ExecuteAction(new GameAction[] { m_combatAction });
        
        //check if we need to use the long range attack animation
        m_currentAnimationName = Singleton<HexWorld>.Instance.HexDistance(m_combatAction.AttackerTile, m_combatAction.m_defenderTile) > 1 ?
            m_longRangeAttack.name :
            m_currentAnimationName;
    }
    
    /// <summary>
    /// Performs the attack movement of both the attack and move.
    /// </summary>
    /// <remarks>
    /// Stops the hit react animation on the target entity and executes the animation on the move entity.
    /// </remarks>
    private void PerformAttackMovement()
	{
        HitReactComponent defenderHitReact = BaseEntity.GetComponentFromID<HitReactComponent>(m_combatAction.m_defenderID);
        if(defenderHitReact.IsHitReacting )
        {
            defenderHitReact.StopHitReacting();
        }
		// If we have a move, run the move
		if ( m_moveAction != null )
		{
            BaseEntity moveEntity = BaseEntity.GetEntityFromID(m_moveAction.m_moverID);
            // The move executor is looked up by the CRC of "move" on the mover's own GameObject,
            // and it is driven from this executor's updates.
            m_moveExecutor = Util.GetActionExecutorFromGameObject( moveEntity.gameObject, new CRCString("move").CRC);
            m_moveExecutor.ExecuteAction(new GameAction[] { m_moveAction });
		}
    }
    
    /// <summary>
    /// Performs the hit react animation on the target entity after attacking.
    /// </summary>
    private void PerformHitReactOnTarget()
	{
        StartCoroutine(HandleAttackResolution(m_combatAction));
    }

    /// <summary>
    /// Passes CustomUpdate() to the m_moveExeuctor and lets the ActionManager know that it's finished.
    /// </summary>
    public override void CustomUpdate()
    {
        if ( m_moveExecutor != null )
        {
            // The borrowed move executor is updated from here, so its progress depends on this
            // executor still being updated.
            m_moveExecutor.CustomUpdate();
        }
        
        if ( m_combatAction.VisualActionCompleted )
        {
            // The action completes only when the attack is resolved and the move has either
            // finished or never started.
            if ( m_moveExecutor == null || m_moveExecutor.ActionCompleted )
            {
                CompleteAdditionalActions();
                m_actionCompleted = true;
                m_combatAction = null;
                m_moveAction = null;
                m_moveExecutor = null;
            }
        }
    }
    
    /// <summary>
    /// Skips execution to the end.
    /// </summary>
    /// <remarks>
    /// Skips the attack in the base class, then finishes the move to the target tile.
    /// </remarks>
    public override void SkipToEnd()
    {
        base.SkipToEnd();
        // If the move never started, its result is applied directly instead of through the
        // executor.
        if ( m_moveExecutor != null && !m_moveExecutor.ActionCompleted )
        {
            m_moveExecutor.SkipToEnd();
        }
        else if ( m_moveAction != null )
        {
            m_moveAction.PerformVisualAction();
        }
        m_combatAction = null;
        m_moveAction = null;
        m_moveExecutor = null;
    }
}
