/*
 * Queues the end-of-turn actions on the tutorial state and completes immediately.
 */
using UnityEngine;

public class TutorialSubmitTurn : TutorialAction
{
    public override void OnInitializationComplete()
    {
        m_tutorialState.AddEndOfTurnActions();
        Complete = true;
    }
}
