/*
 * Loads the stored music and effects volumes into two sliders, then saves each slider change to
 * the player settings. After movement stops, it plays a short preview clip at the new level. Each
 * change stamps a time, and Update plays the preview once that stamp is more than 0.2 s old.
 */
using UnityEngine;

//Class responsible for audio behavior of music and fx sliders
public class VolumeOptions : MonoBehaviour
{	[SerializeField]
	private UISlider m_musicSlider = null;
	[SerializeField]
	private UISlider m_fxSlider = null;
	
	[SerializeField]
	private AudioClip m_musicClip = null;
	[SerializeField]
	private AudioClip m_fxClip = null;
	
	private float m_loadedTime = 0;  	//used to make sure that sliders don't change when first initialized
	
	private float m_musicQueueTime = 0;
	private float m_fxQueueTime = 0;
	
	private bool m_initialized = false;

	void Awake()
	{
		m_loadedTime = 0;
	}
	
	void Start()
	{
		// Values are set and forced before the event receivers are attached, so this setup is not
		// saved back as a change.
		m_musicSlider.sliderValue = PlayerGameSettingsManager.Instance.Settings.MusicVolume;
		m_musicSlider.ForceUpdate();
		m_musicSlider.eventReceiver = gameObject;
		m_musicSlider.functionName = "OnMusicVolumeChanged";
		
		m_fxSlider.sliderValue = PlayerGameSettingsManager.Instance.Settings.GameVolume;
		m_fxSlider.ForceUpdate();
		m_fxSlider.eventReceiver = gameObject;
		m_fxSlider.functionName = "OnFxVolumeChanged";
		
	}
	
	void OnMusicVolumeChanged(float newValue)
	{
		// m_initialized becomes true on the first Update, so calls that arrive before then are
		// ignored.
		if (!m_initialized)
			return;
		PlayerGameSettingsManager.Instance.Settings.MusicVolume = Mathf.Clamp01(newValue);
		m_musicQueueTime = Time.time;
		PlayerGameSettingsManager.Instance.Save();
	}
	
	void OnFxVolumeChanged(float newValue)
	{
		if (!m_initialized)
			return;

		PlayerGameSettingsManager.Instance.Settings.GameVolume = Mathf.Clamp01(newValue);
		m_fxQueueTime = Time.time;
		PlayerGameSettingsManager.Instance.Save();
	}
	
	void Update()
	{
		m_initialized = true;
		// Dragging keeps renewing the stamp, so the preview plays only after 0.2 s without a
		// change. A change at 10.0 s plays at the first frame after 10.2 s.
		if (m_musicQueueTime > 0 && m_musicQueueTime < Time.time - .2f)
		{
			// Changes stamped within 0.3 s of m_loadedTime, which is 0, are cleared without a
			// preview.
			if (m_musicQueueTime > m_loadedTime + .3f)
			{
				Singleton<MusicManager>.Instance.PlayTrack(m_musicClip, null);
				m_musicQueueTime = 0;
			}
			else
				m_musicQueueTime = 0;
		}
		if (m_fxQueueTime > 0 && m_fxQueueTime < Time.time - .2f)
		{
			if (m_fxQueueTime > m_loadedTime + .3f)
			{
				NGUITools.PlaySound(m_fxClip, PlayerGameSettingsManager.Instance.Settings.GameVolume);
				m_fxQueueTime = 0;
			}
			else
				m_fxQueueTime = 0;
		}
	}
}
