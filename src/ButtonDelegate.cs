using UnityEngine;

 [RequireComponent(typeof(Collider))]
 public class ButtonDelegate : MonoBehaviour
 {
	public delegate void InteractionCallbackDelegate();
	private InteractionCallbackDelegate m_action;
	
	/* Registers the callback method that is invoked when this object is clicked*/
	public void RegisterCallback(InteractionCallbackDelegate action)
	{
	    if (action != null)
	    {
	        m_action = action;
	        // The lambda holds this instance until the static deregistration runs.
	        m_deregisterCallbacks += () => {
	            m_action = null;
	        };
	    }
	}
	
	/* Input events are received and invoked here. Make sure to add the proper collider to your gameObject based on the event you want to receive (ex: if OnClick is being used, then someone registered a BoxCollider to the gameObject)*/
	virtual protected void OnClick()
	{
	    if (m_action != null)
	    {
	        m_action();
	    }
	}
	
	static private event InteractionCallbackDelegate m_deregisterCallbacks;
	static public void DeregisterCallbacks()
	{
		// The event is emptied after it fires, so each registration is cleared only once.
		if (m_deregisterCallbacks != null)
		{
			m_deregisterCallbacks();
			m_deregisterCallbacks = null;
		}
	}
 }
