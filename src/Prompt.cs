using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// This class is to be used as the base class for all dialog boxes. It just simplifies
/// the code that was being used already for layering UI.
/// 
/// NOTE: All Prompt objects use a UIPanel to create transforms, etc - so if you set any depths or layers
/// to them from the inspector, it WILL mess up their layering.
/// </summary>
/// 

[RequireComponent(typeof(UIPanel))]
public class Prompt : Panel
{
    /// <summary>
    /// This is the time it will take for the Prompt to transition in / out in seconds. Set to 0 for an instant change.
    /// </summary>
    public float TransitionSeconds = 0.25f;

    /// <summary>
    /// This is the percentage of the total scale to shrink during the transition. Must be between 0 and 1.
    /// </summary>
    public float TransitionShrink = 0.75f;

    /// <summary>
    /// Empty until the first Transition call, so SetPromptAlpha changes nothing before that.
    /// </summary>
    private UIPanel[] m_panels = new UIPanel[0];

    public void Awake()
    {
        // call parent
        base.Awake();

        // make sure we have a UIPanel to calculate depth with (if we don't have a child that has a UIPanel)
		if(GetComponent<UIPanel>() == null)
		{
			this.gameObject.AddComponent<UIPanel>();
		}
		
		// Initially a popup will start hidden
		NGUITools.SetActive( this.gameObject, false );
	}
	
	void SetPromptAlpha( float alpha ) {
		// Modify the alpha value of the panel
		foreach(UIPanel panel in m_panels) {
			panel.alpha = alpha;
        }
    }

    private event System.Action m_closeEvent = null;
	/// <summary>
	/// Called when the prompt is actually destroyed
	/// </summary>
	public void AddCloseAction( System.Action action )
	{
		// Close actions run only when the prompt is closed for good, not on Hide, and they are not
		// cleared afterwards.
		m_closeEvent += action;
	}

    private event System.Action m_hideEvent = null;
    /// <summary>
    /// Called immediatelyon calls to "Close" and "Hide"
    /// </summary>
    public void AddHideAction(System.Action action)
    {
        m_hideEvent += action;
    }
	
	public virtual void Show()
	{
        NGUITools.SetActive( this.gameObject, true );
        
		// With TransitionSeconds at 0 or below, the prompt appears at once at its current scale
		// and alpha.
		if (TransitionSeconds > 0)
		{
			// Start small
			gameObject.transform.localScale = new Vector3(TransitionShrink, TransitionShrink, TransitionShrink);
			
			// Start hidden
			SetPromptAlpha(0.0f);
    
    		// change the prompt visual state of the prompt
    		StartCoroutine(Transition(1f, 1f));
    	}
    }

	public void Hide()
	{
		HideInternal(false);
	}
	
	public void Close()
	{
		HideInternal(true);
	}

	protected virtual void HideInternal(bool destroyWhenDone)
	{
		try
		{
			Camera ourCameraObj = NGUITools.FindCameraForLayer( this.gameObject.layer );
			
			// A full-screen collider on the prompt's camera soaks up taps during the fade-out. It
			// is destroyed in the callback when the fade ends.
			BoxCollider transitionBlocker = NGUITools.AddChild( ourCameraObj.gameObject ).AddComponent<BoxCollider>();
			// The screen width is reused for the depth as well.
			transitionBlocker.size = new Vector3(UI.GetScreenWidth(), UI.GetScreenHeight(), UI.GetScreenWidth());
			transitionBlocker.gameObject.name = "Transition Blocker Object";
			
			StartCoroutine(Transition(0, TransitionShrink, delegate() {
				if(m_hideEvent != null)
				{
					m_hideEvent();
					// Hide actions run once and are then cleared, so adding them again is needed
					// for the next hide.
					m_hideEvent = null;
				}
				if(destroyWhenDone)
				{
					if(m_closeEvent != null)
	    			{
	    				m_closeEvent();
	    			}
					// Close actions run before the panel is destroyed, while it is still valid.
					UI.DestroyPanel(this);
				}
				else
				{
					// A hidden prompt's scale is left at TransitionShrink; Show resets it before
					// the next transition.
					NGUITools.SetActive(this.gameObject, false);
				}
				UnityEngine.Object.Destroy(transitionBlocker.gameObject);
			}));
		}
		catch (Exception)
		{
		}
	}
    /// <summary>
    /// Simply performs the transition and activate call back.
    /// It is assumed that any necessary actions for
    /// the current prompt state happen prior to Transition's call.
    /// </summary>
    protected IEnumerator Transition(float targetAlpha, float targetScale, System.Action arrivalCallback = null)
	{
        // Inactive children are included, so panels activated later still fade.
        m_panels = GetComponentsInChildren<UIPanel>(true); 

        float startTime = Time.time;
		// Throws if there is no UIPanel. Awake makes sure there is at least one.
		float startAlpha = m_panels[0].alpha;
		float startScale = gameObject.transform.localScale.x;

        float curTime = startTime;
		// If TransitionSeconds is 0 the loop is skipped and the final state is applied at once.
		while(curTime < (startTime + TransitionSeconds))
		{
			float t = (curTime - startTime) / TransitionSeconds;
			
			// Adjust alpha
			SetPromptAlpha( Mathf.Lerp( startAlpha, targetAlpha, t ) );

            // Adjust scale
            gameObject.transform.localScale = Jiggle(startScale, targetScale, t);

			curTime = Time.time;
			yield return null;
		}
		
		// Restore full alpha once the transition is over
		SetPromptAlpha( 1.0f );
        gameObject.transform.localScale = new Vector3(targetScale, targetScale, targetScale);
		
		// Callback the arrival event
		if (arrivalCallback != null)
		{
			arrivalCallback();
		}
    }

    /// <summary>
    /// Piecewise function to scale a prompt on animation-in or animation-out.
    /// We want a short "bounce" up from 100% scale to 120% scale to 100% scale.
    /// Piecewise linear funtion given in (%-done, scale) points:
    /// (0.0, start), (0.75, end + (end - start) * 0.2f), (1.0, end)
    /// </summary>
    protected Vector3 Jiggle(float start, float end, float t)
    {
        // Overshoot by 20% of the change. Example: start 0.75 and end 1 give mid 1.05, while start
        // 1 and end 0.75 give mid 0.7.
        float mid = (end - start) * 0.2f + end;

        const float turningPoint = 0.75f;
        // Linear from start to mid over the first 75% of t, then back to end over the rest.
        if (t < turningPoint)
        {
            float point = Mathf.Lerp(start, mid, 1 - ((turningPoint - t) / turningPoint));
            return new Vector3(point, point, point);
        }
        else
        {
            float point = Mathf.Lerp(mid, end, ((t - turningPoint) / (1 - turningPoint)));
            return new Vector3(point, point, point);
        }
    }
}
