/*
 * Raises an anchor out of sight when its entity is removed or expires, then snaps it back and
 * performs the action. ExecuteAction starts a rise tween and a timer of the same length.
 * CustomUpdate counts the timer down, and both it and SkipToEnd stop the tween, restore the anchor
 * and call Complete.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Executor that will remove the given ability from the scene. It raises the anchor before removing it.
/// </summary>
[AddComponentMenu("AgeOfBooty/Executors/Drop Anchor Remove")]
public class DropAnchorRemoveExecutor : ActionExecutor_BaseEntity
{
    [SerializeField]
    private Transform m_anchor;

    [SerializeField]
    private float m_time = 2.0f;

    private GameAction m_action;

    private Vector3 m_originalPosition;
    private float m_timer;

    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;
        GameActionExpire expire;
        GameActionRemoveEntity remove;
        GetActionsOfTypeAndStoreOthers(actions, out expire, out remove);

        // A removal always plays the rise; an expiry plays it only if m_didExpire is set,
        // otherwise the action completes at once.
        bool valid = false; 
        if (remove != null)
        {
            m_action = remove;
            valid = true;
        }
        else
        {
            m_action = expire;
            valid = expire.m_didExpire;
        }

        if (valid)
        {
            m_originalPosition = m_anchor.position;

            Hashtable raiseHash = new Hashtable();
            raiseHash.Add("name", "raise");
            // Ten units along m_base's up axis above where the anchor started.
            raiseHash.Add("position", m_originalPosition + m_base.transform.up * 10);
            raiseHash.Add("time", m_time);
            raiseHash.Add("easetype", iTween.EaseType.easeOutQuad);

            iTween.MoveTo(m_anchor.gameObject, raiseHash);

            // Same length as the tween, so CustomUpdate finishes as the rise ends.
            m_timer = m_time;
        }
        else
        {
            Complete();
        }
    }

    private void Complete()
    {
        m_action.PerformVisualAction();
        CompleteAdditionalActions();
        m_actionCompleted = true;
    }

    public override void CustomUpdate()
    {
        m_timer -= Time.deltaTime;
        if(m_timer <= 0)
        {
            iTween.StopByName(m_anchor.gameObject, "raise");
            // Restores the starting position so the anchor does not stay raised.
            m_anchor.position = m_originalPosition;
            Complete();
        }
    }

    public override void SkipToEnd()
    {
        iTween.StopByName(m_anchor.gameObject, "raise");
        m_anchor.position = m_originalPosition;
        Complete();
    }
}
