/*
 * Undoes the last action through the tutorial state and completes immediately.
 */
using UnityEngine;

public class TutorialUndo : TutorialAction
{
    public override void OnInitializationComplete()
    {
        m_tutorialState.UndoAction();
        Complete = true;
    }
}
