/*
 * Fades a LensFlare's brightness from its value at Awake down to zero over m_fadeTime seconds,
 * starting from Awake. For example, with a 2 s fade, after 1 s it is at half brightness.
 */
using UnityEngine;

public class LensFlairFade : MonoBehaviour {

    public float m_fadeTime = 0.0f;

    private LensFlare m_flair;
    private float m_initialBrightness;
	private float m_fadeStartTime;

    private void Awake()
    {
		m_flair = GetComponent<LensFlare>();
        if( m_flair != null )
        {
            m_initialBrightness = m_flair.brightness;
        }
		m_fadeStartTime = Time.time;
	}

	// Update is called once per frame
	void Update () 
	{
        // Without a LensFlare the component does nothing.
        if (m_flair != null)
        {
		    m_flair.brightness = Mathf.Lerp(m_initialBrightness, 0, Mathf.Clamp01((Time.time - m_fadeStartTime)/m_fadeTime)); 
        }
	}
}
