/// <summary>
/// Plays the end of a submitted turn: the player's actions already shown are finished at once,
/// the rest (the end-of-turn actions) are played once Continue is called.
/// </summary>
public class TransitionTurn : GameTurn
{
    private readonly int m_numActionsShown;

    public TransitionTurn(TurnDefinition turn, int numActionsShown)
        : base(turn, (actions) => new TransitionAnimator(actions) { Paused = true })
    {
        m_numActionsShown = numActionsShown;
    }

    public override void Initialize()
    {
        base.Initialize();
        m_turnAnimator.Reset(m_numActionsShown);
    }

    public void Continue()
    {
        ((TransitionAnimator)m_turnAnimator).Paused = false;
    }
}
