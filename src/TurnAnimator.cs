using System.Collections.Generic;

/// <summary>
/// Plays the visual side of a turn's action groups; the logical side is already applied when a
/// group is added to the shared list.
/// </summary>
public abstract class TurnAnimator
{
    protected readonly List<IEnumerable<GameActionBundle>> m_actions;

    protected TurnAnimator(List<IEnumerable<GameActionBundle>> actions)
    {
        m_actions = actions;
    }

    public abstract bool IsAnimating();

    public abstract void Update();

    /// <summary>
    /// Finishes the visuals of the first numActions groups at once.
    /// </summary>
    public virtual void Reset(int numActions)
    {
        for (int i = 0; i < numActions && i < m_actions.Count; ++i)
        {
            foreach (GameActionBundle bundle in m_actions[i])
            {
                if (!bundle.VisuallyComplete)
                {
                    bundle.SkipToVisualEnd();
                }
            }
        }
    }
}
