/*
 * Plays a removal effect for entity-removal actions. It spawns an effect at the first action's
 * tile, waits m_delay, then lets each removed entity's own removal executors play the action,
 * performing it directly when none is found. CustomUpdate drives those child executors each frame
 * and completes once all report done; SkipToEnd stops the wait and finishes everything
 * immediately.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;


public class DispelExecutor : ActionExecutor
{
    [SerializeField]
    private GameObject m_effectPrefab;

    [SerializeField]
    private float m_delay = 3.0f;

    private GameActionRemoveEntity[] m_actions;
    private List<ActionExecutor> m_executors;
    private GameObject m_effectInstance;

    public override void ExecuteAction(GameAction[] actions)
    {
        // Stays null until the delay ends, which keeps CustomUpdate idle while waiting.
        m_executors = null;
        m_actions = GetActionsOfTypeAndStoreOthers<GameActionRemoveEntity>(actions);
        // Requires at least one removal action; First() throws on an empty array.
        m_effectInstance = Instantiate(m_effectPrefab, m_actions.First().m_tile.transform.position, m_actions.First().m_tile.transform.rotation) as GameObject;
        StartCoroutine(Delay());
    }

    private System.Collections.IEnumerator Delay()
    {
        yield return new WaitForSeconds(m_delay);

        // If the action was skipped (i.e. m_actions == null) don't continue with the Coroutine
        if (m_actions == null)
        {
            yield break;
        }

        m_executors = new List<ActionExecutor>();
        foreach (var action in m_actions)
        {
            int oldCount = m_executors.Count;

            // Every matching type found runs the same action, so an entity carrying two of them
            // gets both.
            AddExecutor<EmitterExpireExecutor>(action);
            AddExecutor<MineExecutor>(action);
            AddExecutor<DropAnchorRemoveExecutor>(action);

            // An unchanged count means no executor took the action, so it is performed directly.
            if(oldCount == m_executors.Count)
            {
                action.PerformVisualAction();
            }
        }
    }

    private void AddExecutor<T> (GameActionRemoveEntity action) where T :ActionExecutor
    {
        // GetComponentInChildren also searches the entity's own GameObject.
        T executor = action.m_entity.GetComponentInChildren<T>();
        if(executor != null)
        {
            m_executors.Add(executor);
            executor.ExecuteAction(new[] { action });
        }
    }

    public override void CustomUpdate()
    {
        if (m_executors == null)
            return;
        
        bool isComplete = true;
        foreach (var executor in m_executors)
        {
            if (!executor.ActionCompleted)
            {
                executor.CustomUpdate();
                isComplete = false;
            }
        }

        // With no child executors, this is true on the first update after the delay.
        if (isComplete)
        {
            CompleteAdditionalActions();
            m_actionCompleted = true;
        }
    }

    public override void SkipToEnd()
    {
        StopAllCoroutines();
        if (m_effectInstance != null)
        {
            Destroy(m_effectInstance);
            m_effectInstance = null;
        }

        if (m_executors != null)
        {
            foreach (var executor in m_executors)
            {
                executor.SkipToEnd();
            }
        }
        foreach (var action in m_actions)
        {
            if (!action.VisualActionCompleted)
                action.PerformVisualAction();
        }

        m_executors = null;
        // Also guards Delay, which stops itself if it resumes after a skip.
        m_actions = null;

        CompleteAdditionalActions();
        m_actionCompleted = true;
    }
}
