using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays action groups one after another, one bundle at a time, up to the number of groups it has
/// been told to animate; used for AI turns, end-of-turn transitions and replays.
/// </summary>
public class TransitionAnimator : TurnAnimator
{
    private readonly bool m_isReplay;
    private int m_numActionsToAnimate;
    private int m_currentAction;

    public TransitionAnimator(List<IEnumerable<GameActionBundle>> actions) : this(actions, false)
    {
    }

    public TransitionAnimator(List<IEnumerable<GameActionBundle>> actions, bool isReplay) : base(actions)
    {
        m_isReplay = isReplay;
        m_numActionsToAnimate = actions.Count;
    }

    public bool Paused { get; set; }

    public void SetNumActionsToAnimate(int numActions)
    {
        m_numActionsToAnimate = numActions;
    }

    /// <summary>
    /// Still true while paused, so whoever waits on the animator keeps waiting.
    /// </summary>
    public override bool IsAnimating()
    {
        return m_currentAction < Mathf.Min(m_numActionsToAnimate, m_actions.Count);
    }

    public override void Update()
    {
        while (!Paused && IsAnimating())
        {
            GameActionBundle bundle = m_actions[m_currentAction].FirstOrDefault(b => !b.VisuallyComplete);
            if (bundle == null)
            {
                ++m_currentAction;
                continue;
            }

            if (bundle.PerformingVisualActions)
            {
                bundle.Update();
            }
            else
            {
                bundle.PerformVisualAction(m_isReplay);
            }

            // A bundle that finished at once lets the next one start in the same frame.
            if (!bundle.VisuallyComplete)
            {
                break;
            }
        }
    }

    public override void Reset(int numActions)
    {
        base.Reset(numActions);
        m_currentAction = Mathf.Max(m_currentAction, numActions);
    }
}
