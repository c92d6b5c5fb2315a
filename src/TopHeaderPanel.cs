using UnityEngine;
using System.Collections;

/// <summary>
/// Controls the movement animation for the top "header" panel.
/// </summary>
public class TopHeaderPanel : Panel 
{
	public GameObject AnimationNode;
	
    [SerializeField]
	private UILabel m_headerLabel;
	// This is the position that is the 'intended' top panel position, if we aren't animating
    Vector3 m_AnimationNodeVisiblePos = Vector3.zero;
    Vector3 m_MinimizeOffset = new Vector3(0,-250,0);
    float m_TransitionSeconds = 0.25f;
	
	[SerializeField]
	private int m_defaultFontSize = 15;
	
	public void Start()
	{
		// Initial state is minimized
		m_AnimationNodeVisiblePos = AnimationNode.transform.localPosition;
        // Minimized means moved up by 250 units, because the offset is subtracted and its y is
        // negative.
        AnimationNode.transform.localPosition = m_AnimationNodeVisiblePos - m_MinimizeOffset;
	}
	
    public void Minimize()
    {
		// Stops a transition already running so two coroutines never move the node at once.
		StopAllCoroutines();
		
        Vector3 worldMinimizedPos = m_AnimationNodeVisiblePos - m_MinimizeOffset; 
        StartCoroutine(Transition(worldMinimizedPos));
    }

    public void Maximize()
    {
		StopAllCoroutines();
		
		StartCoroutine(Transition(m_AnimationNodeVisiblePos));
    }

    IEnumerator Transition(Vector3 target)
    {
		if (AnimationNode != null)
		{
			float startTime = Time.time;
			Vector3 startPos = AnimationNode.transform.localPosition;
		    float curTime = startTime;
		    // The node is checked each frame because it may be destroyed during the transition.
		    while (curTime < startTime + m_TransitionSeconds && AnimationNode != null)
	        {
	            float t = (curTime-startTime)/m_TransitionSeconds;
				
				AnimationNode.transform.localPosition = Vector3.Lerp(startPos, target, t);
	            curTime = Time.time;
	            // The final frame may stop short of t = 1, so the position is set to the target
	            // afterwards.
	            yield return new WaitForEndOfFrame();
	        }
			
			// Last pass
			if (AnimationNode != null)
			{
				AnimationNode.transform.localPosition = target;
			}
        }
    }

    public void SetHeaderText(string rawText)
	{
		var str = LocalizationManager.Instance.GetString(rawText).ToUpper();
		
		// Change font size if too long
		if (str.Length > 16)
		{
			// Titles over 16 characters are scaled to 79%, e.g. 15 becomes 11.85.
			m_headerLabel.gameObject.transform.localScale = Vector2.one * m_defaultFontSize * .79f;
		}
		else
		{
			m_headerLabel.gameObject.transform.localScale = Vector2.one * m_defaultFontSize;
		}
		
		// Z scale would be 0 after the Vector2 assignment, so 1 is added to it here.
		m_headerLabel.gameObject.transform.localScale += new Vector3(0,0,1);  //Add Z-scale to pass FindMyShader.cs rules
		
		m_headerLabel.text = str;
	}
}
