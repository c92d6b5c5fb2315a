/*
 * While the button is pressed, Update sends FunctionName to Target at an accelerating rate. With
 * the defaults, the first send comes after 0.5 s, then after about 0.28 s (0.5 / 1.8), then about
 * 0.19 s (0.5 / 2.6). Pressing or releasing resets the timing.
 */
using UnityEngine;

public class RepeatButtonMessage : MonoBehaviour {
	
	public GameObject Target;
	public GameObject Parameter;
	public string FunctionName = string.Empty;
	protected float m_AddItemVelocity;
	protected float m_AddItemElapsedTime;
	
	public float m_AddItemAcceleration = .8f;
	protected float m_AddItemThreshold = .5f;
	private bool m_Pressed;
	
	void Update()
	{
        if (m_Pressed && TimeAccelCheck())
        {
			DoSendMessage();
		}
	}
	
	private void DoSendMessage()
	{
		if(null == Target)
		{
			// If no target is set, the message goes to this object, and the assignment sticks for
			// later sends.
			Target = gameObject;
		}
				
		if(null != Parameter)
		{		
			Target.SendMessage(FunctionName, Parameter, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Target.SendMessage(FunctionName, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void OnPress( bool pressed )
	{
		m_Pressed = pressed;
		TimeAccelInit();
	}
	
	protected void TimeAccelInit()
	{
		m_AddItemElapsedTime = 0.0f;
		m_AddItemVelocity = 1.0f;
	}
	
	protected bool TimeAccelCheck()
	{
		// Elapsed time is scaled by the current velocity, and each send adds m_AddItemAcceleration
		// to that velocity, so the gaps between sends shrink.
		m_AddItemElapsedTime += Time.deltaTime * m_AddItemVelocity;
		if (m_AddItemElapsedTime > m_AddItemThreshold)
		{
			m_AddItemElapsedTime = 0.0f;
			m_AddItemVelocity += m_AddItemAcceleration;
			return true;
		}
		return false;
	}
}
