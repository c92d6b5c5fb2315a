/*
 * Plays a heal on another entity. ExecuteAction finds the restore-health action and turns the base
 * toward the healed entity. RotationComplete then chooses the close-range or long-range clip by
 * distance and plays it. PerformAction applies the heal's visual step and shows the amount healed
 * as combat text. CustomUpdate completes once that visual step is done, and SkipToEnd stops
 * sounds, the turn tween and the clip before performing the visual step directly.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/Units/HealActionExecutor")]
public class HealActionExecutor : ActionExecutor_BaseEntity
{
	[SerializeField]
	private AnimationClip m_closeRangeClip;
	[SerializeField]
	private AnimationClip m_longRangeClip;
	
	private GameActionRestoreHealth m_healthAction;
	private BaseEntity m_target;
	private string m_currentAnimationName = string.Empty;
    
	public override void Start ()
	{
		base.Start();
		RegisterAnimation(m_closeRangeClip, 0);
		RegisterAnimation(m_longRangeClip, 0);
	}
	
    public override void ExecuteAction (GameAction[] actions)
    {
		m_actionCompleted = false;
		         
		m_healthAction = null;
		GetActionsOfTypeAndStoreOthers(actions, out m_healthAction);
        m_target =  BaseEntity.GetEntityFromID(m_healthAction.m_healedEntityID);
		
		RotateTo(Quaternion.LookRotation(m_target.transform.position - m_base.transform.position).eulerAngles, string.Empty, "RotationComplete");
    }
	
	private void RotationComplete()
	{		
		if(m_target == null)
		{
			return;
		}
			
        // The threshold is the square root of 3, about 1.73; entities 1.5 apart use the
        // close-range clip.
        if((this.m_target.transform.position - m_base.transform.position).magnitude < Mathf.Sqrt(3.0f))
		{
			m_currentAnimationName = m_closeRangeClip.name;
		}
		else
		{
			m_currentAnimationName = m_longRangeClip.name;
		}
		
		PlaySound("special");
        m_animation.Play(m_currentAnimationName);
	}
	
	private void PerformAction()
	{
		m_healthAction.PerformVisualAction();
		// The combat text shows new health minus original health, so going from 40 to 65 shows 25.
		UIManager.Instance.ShowCombatText(m_target.gameObject, m_healthAction.m_newHealth - m_healthAction.m_originalHealth);
	}
		
	public override void CustomUpdate()
	{	
        if(m_healthAction.VisualActionCompleted)
        {
			CompleteAdditionalActions();
            m_actionCompleted = true;
			m_healthAction = null;
			m_target = null;
        }
    }
	
	public override void SkipToEnd ()
    {
        m_audio.StopAllSounds();

        iTween.Stop(m_base.gameObject, "turn");        

        // If the skip comes during the turn, no clip has been chosen yet, and this check avoids
        // sampling a missing clip.
        if(m_animation.GetClip(m_currentAnimationName) != null)
        {
			m_animation.gameObject.SampleAnimation(m_animation[m_currentAnimationName].clip, 0.0f);
			m_animation.Sample();
	        m_animation.Stop(m_currentAnimationName);   
		}

		m_healthAction.PerformVisualAction();
		CompleteAdditionalActions();
		m_actionCompleted = true;
		m_healthAction = null;
		m_target = null;
		m_currentAnimationName = string.Empty;
    }    
}
