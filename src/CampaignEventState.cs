/*
 * AI-turn game state that plays a campaign event sequence in order before the AI acts. Each Update
 * takes the first incomplete event, binds it to this state, then either skips or starts it and
 * keeps updating it. While the sequence runs, the player team's action points are set to
 * int.MaxValue. When no incomplete event is left, the sequence's leftover action points are
 * restored, the AI begins thinking and the sequence is marked complete.
 */
using UnityEngine;
using System.Linq;

public class CampaignEventState : AITurnState
{
	private readonly CampaignEventSequence m_campaignEventSequence;
	private CampaignEvent m_currentCampaignEvent = null;
	private bool m_sequenceFinished = false;
	
	public CampaignEventState(CampaignEventSequence campaignEventSequence, 
							  CampaignScenario scenario, 
							  TurnDefinition previousTurn, 
							  TurnDefinition turnDefinition, 
							  System.Action onComplete)
		: base(scenario, previousTurn, turnDefinition, onComplete)
	{
		m_campaignEventSequence = campaignEventSequence;
	}
	
	public override bool PerformingActions()
	{
		// The state stays busy until every event is complete, no event is current and the
		// finishing branch in Update has run.
		return base.PerformingActions() || PerformingCampaignEvents();
	}
	
	private bool PerformingCampaignEvents()
	{
		return m_campaignEventSequence.Events.Any(entry => !entry.Complete) ||
			   null != m_currentCampaignEvent || !m_sequenceFinished;
	}
	
	public override void Initialize()
	{
		base.Initialize();
		// Action points are effectively unlimited while events play; Update replaces them with the
		// sequence's LeftoverActionPoints once it finishes.
		Singleton<GameManager>.Instance.PlayerTeam.m_actionPoints = int.MaxValue;
	}
	
	public override void Update()
	{
		base.Update();

		// The loop repeats while the current event finished during this pass, for example a
		// skipped one, so the next event begins in the same frame. It ends when an event is still
		// running, or after the finishing branch clears m_currentCampaignEvent.
		do
		{
			if (null == m_currentCampaignEvent || m_currentCampaignEvent.Complete)
			{
				var nextCampaignEvent = m_campaignEventSequence.Events.FirstOrDefault(entry => !entry.Complete);
				
				if (null != nextCampaignEvent)
				{
					// Init runs before the skip/start choice, so the event is bound to this state
					// on both paths.
					nextCampaignEvent.Init(this);

					//The event is skippable
					if (nextCampaignEvent.Skip && CanSkipCampaignEvent(nextCampaignEvent))
					{
						nextCampaignEvent.SkipEvent();
					}
					else
					{
						nextCampaignEvent.Start();
					}
					
					m_currentCampaignEvent = nextCampaignEvent;

					//May be a script event with no visuals; update animator to allow console finish up processing.
					m_turnAnimator.Update();
				}
				else if (!m_sequenceFinished)
				{
					// Setting the flag first makes this branch run only once; later Updates with
					// no incomplete events do nothing here.
					m_sequenceFinished = true;
					//store AP for play state, once event is complete.
					Singleton<GameManager>.Instance.PlayerTeam.m_actionPoints = m_campaignEventSequence.LeftoverActionPoints;
					BeginThinking();
					m_campaignEventSequence.Complete = true;
					m_currentCampaignEvent = null;
				}
			}
			
			if (null != m_currentCampaignEvent && !m_currentCampaignEvent.Complete)
			{
				m_currentCampaignEvent.Update();
			}
		}
		while (null != m_currentCampaignEvent && m_currentCampaignEvent.Complete);
	}

	public override void QueueAction(GameActionBundle actionBundle)
	{
		base.QueueAction(actionBundle);
		
		var transitionAnimator = m_turnAnimator as TransitionAnimator;
		// The animator is treated as a TransitionAnimator and told the new count of queued actions
		// after each one is added.
		transitionAnimator.SetNumActionsToAnimate(this.m_actions.Count);
	}
	
	private bool CanSkipCampaignEvent(CampaignEvent campaignEvent)
	{
		// current campaign mission being reloaded -- we can skip events
		CampaignMatch match = Singleton<GameManager>.Instance.Mode as CampaignMatch;
		// Events are skipped only when the active mode is a CampaignMatch whose scenario is marked
		// reloaded, as the restart paths in CampaignHumanTurn set it. In every other case they
		// play.
		if (null != match && match.IsScenarioReloaded)
		{
			return true;
		}
		return false;		
	}
}
