using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step the tutorial runs in order; it does its work once initialized and reports Complete
/// when the tutorial may move on.
/// </summary>
public abstract class TutorialAction : TutorialStep
{
    protected TutorialState m_tutorialState;
    /// <summary>
    /// Other steps may register here before this step starts, so the list is never cleared on Init.
    /// </summary>
    private readonly List<Action> m_completionActions = new List<Action>();

    public bool Complete { get; set; }

    public void Init(TutorialState tutorialState)
    {
        m_tutorialState = tutorialState;
    }

    public abstract void OnInitializationComplete();

    /// <summary>
    /// Steps that wait on the player or on time are simply marked done.
    /// </summary>
    public virtual void SkipToEnd()
    {
        Complete = true;
    }

    public void RegisterActionOnCompletion(Action action)
    {
        m_completionActions.Add(action);
    }

    public void OnComplete()
    {
        foreach (Action action in m_completionActions)
        {
            action();
        }
        m_completionActions.Clear();
    }
}
