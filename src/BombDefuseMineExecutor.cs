/*
 * Shows a defuse effect at a mine entity, waits a delay, then hands the remove-entity action to
 * the mine's own MineExecutor. CustomUpdate counts the timer down, starts the handoff once, and
 * forwards later updates to the mine executor until the removal visual completes. SkipToEnd checks
 * the timer to tell whether the handoff has happened.
 */
using UnityEngine;

/// <summary>
/// Bomb Defuse mine executor performs defuse vfx and mine executor.
/// </summary>
[AddComponentMenu("AgeOfBooty/Executors/Bomb Mine Defuse")]
public class BombDefuseMineExecutor : ActionExecutor
{
	[SerializeField]
	private GameObject m_effectPrefab;

    [SerializeField]
    private float m_delay = 1.0f;
    
    private GameActionRemoveEntity m_removeEntityAction;
    private GameObject m_effectInstance;
    private MineExecutor m_mineExecutor;
    private float m_timer;
    
    /// <summary>
    /// Executes the action.
    /// </summary>
    /// <param name="actions">The actions.</param>
    public override void ExecuteAction(GameAction[] actions)
	{
		m_actionCompleted = false;
        this.GetActionsOfTypeAndStoreOthers(actions, out m_removeEntityAction);
        m_mineExecutor = m_removeEntityAction.m_entity.GetComponent<MineExecutor>();
        BaseEntity fuse = m_removeEntityAction.m_entity;
        BaseTile fuseTile = m_removeEntityAction.m_tile;
        m_effectInstance = GameObject.Instantiate(m_effectPrefab, fuse.GetVisualPosition(), fuseTile.transform.rotation) as GameObject;
        m_timer = m_delay;
    }

    /// <summary>
    /// Passes custom update & after delay performs mine removal executor.
    /// </summary>
    public override void CustomUpdate()
    {
        float prevTimer = m_timer;
        m_timer -= Time.deltaTime;
        
        // Fires only on the frame the timer crosses below zero: with m_delay 1.0, a frame taking
        // prevTimer from 0.01 to -0.01 triggers it once.
        if (prevTimer >= 0f && m_timer < 0f)
        {
            m_mineExecutor.ExecuteAction(new GameAction[]{m_removeEntityAction});
        }
        
        if (m_removeEntityAction.VisualActionCompleted)
        {
            CompleteAdditionalActions();
            m_actionCompleted = true;
        }
        else if (m_timer < 0f)
        {
            // Forwarding starts only after the handoff, since before that the mine executor has
            // not been given the action.
            m_mineExecutor.CustomUpdate();
        }
    }

    /// <summary>
    /// Skips to end of execution.
    /// </summary>
    public override void SkipToEnd()
    {
        if (m_effectInstance != null)
        {
            Destroy(m_effectInstance);
        }
        // A negative timer means the mine executor already owns the action, so it is skipped
        // there; otherwise the removal is performed directly.
        if (m_timer < 0f)
        {
            m_mineExecutor.SkipToEnd();
        }
        else
        {
            m_removeEntityAction.PerformVisualAction();
        }
        CompleteAdditionalActions();
        m_actionCompleted = true;
    }
}
