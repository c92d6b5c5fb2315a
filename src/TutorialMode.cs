/*
 * Runs the tutorial as a game mode. Initialize plays the first recorded turn instantly, installs a
 * TutorialState as the current game state and starts the first step. The steps come from the
 * TutorialManager as an ordered list. Update moves to the next step whenever the current one
 * reports Complete and no modal prompt is open. NextStep finishes the old step, resets the shared
 * state and initializes the next step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialMode : GameMode
{
    private readonly TutorialManager m_tutorialManager;
    private readonly List<TutorialAction> m_steps;
    private TutorialState m_tutorialState;
    private TutorialAction m_currentStep;
    /// <summary>
    /// Starts at -1 so the first NextStep call lands on index 0.
    /// </summary>
    private int m_stepIndex = -1;

    public TutorialMode(BackendGameHeader header, GameDefinition game, TutorialManager tutorialManager)
        : base(header, game)
    {
        m_tutorialManager = tutorialManager;
        m_steps = m_tutorialManager.GetAllSteps();
    }

    internal override GameModeEnum GetGameMode()
    {
        return GameModeEnum.Tutorial;
    }

    public override int PlayerTeamIndex
    {
        get
        {
            if (m_tutorialState == null)
            {
                return 0;
            }
            return m_tutorialState.PlayerIndex;
        }
    }

    public override int VisibleCurrentPlayerIndex
    {
        get { return 0; }
    }

    public override bool InteractiveMode
    {
        get { return true; }
    }

    public override CardBackPanel.InitLocation BackOfCardInitLocation
    {
        get { return CardBackPanel.InitLocation.Tutorial; }
    }

    public override void Initialize()
    {
        base.Initialize();

        foreach (GameTeam team in Teams)
        {
            team.m_actionPoints = 100;
        }

        DoTurnInstantly(Game.Turns[0]);
        m_turnNumber = 1;

        m_tutorialState = new TutorialState(m_tutorialManager.CardItemIds, m_tutorialManager.PointerCamera);
        CurrentGameState = m_tutorialState;

        NextStep();

        // When the manager names a step to skip to, each earlier step is forced to its end and
        // passed. The named step must be in the list, because m_currentStep is null once the last
        // step has passed.
        if (m_tutorialManager.SkipToAction() != null)
        {
            while (m_tutorialManager.SkipToAction() != m_currentStep)
            {
                m_currentStep.SkipToEnd();
                NextStep();
            }
        }

        PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.EnteredTutorial, true);
        PlayerGameSettingsManager.Instance.Save();
    }

    public override void Update()
    {
        base.Update();

        // A loop rather than a single call, so several steps that finish inside
        // OnInitializationComplete can all pass in one frame.
        while (m_currentStep != null && m_currentStep.Complete && !ModalPrompt.AreThereCurrentlyOpenModalPrompts())
        {
            NextStep();
        }
    }

    private void NextStep()
    {
        if (m_currentStep != null)
        {
            m_currentStep.OnComplete();
        }

        // Past the last index m_currentStep stays null, and Update then stops advancing.
        m_stepIndex++;
        if (m_stepIndex < m_steps.Count)
        {
            m_tutorialState.Reset();
            m_currentStep = m_steps[m_stepIndex];
            m_currentStep.Init(m_tutorialState);
            m_currentStep.OnInitializationComplete();
        }
        else
        {
            m_currentStep = null;
        }
    }
}
