using System.Collections.Generic;
using System.Linq;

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

    public int TeamIndex
    {
        get { return m_turn.m_playerIndex; }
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
        // The points the turn began with, as PlayerTurn.Initialize gave them: the turn's allowance and
        // what the player's own turn before it carried over.
        GameTeam player = Mode.Teams[m_turn.m_playerIndex];
        TurnDefinition previousTurn = Mode.Game.Turns.Take(Mode.Game.Turns.IndexOf(m_turn)).LastOrDefault(turn => turn.m_playerIndex == m_turn.m_playerIndex);
        player.m_actionPoints = PlayerTurn.ActionPointsPerTurn + (previousTurn != null ? previousTurn.PointsToCarryOver : 0) + player.Handicap;
        foreach (IEnumerable<GameActionBundle> bundles in m_actions)
        {
            foreach (GameActionBundle bundle in bundles)
            {
                bundle.PerformLogicalActions();
            }
        }
    }
}
