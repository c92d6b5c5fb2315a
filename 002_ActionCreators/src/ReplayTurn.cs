using System.Collections.Generic;

/// <summary>
/// Shows a finished turn again: its actions are undone back to the turn's start and then played
/// one after another.
/// </summary>
public class ReplayTurn : GameTurn
{
    public ReplayTurn(TurnDefinition turn)
        : base(turn, (actions) => new TransitionAnimator(actions, true))
    {
    }

    public bool Paused
    {
        get { return ((TransitionAnimator)m_turnAnimator).Paused; }
        set { ((TransitionAnimator)m_turnAnimator).Paused = value; }
    }

    public override void Initialize()
    {
        base.Initialize();

        m_turn.UndoAllActions();
        foreach (IEnumerable<GameActionBundle> bundles in m_actions)
        {
            foreach (GameActionBundle bundle in bundles)
            {
                bundle.PerformLogicalActions();
            }
        }
    }
}
