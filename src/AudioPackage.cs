using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Random_Volume_Pitch))]
public class AudioPackage : MonoBehaviour {

	/// <summary>
	/// Determines whether this instance fades out when stopped.
	/// </summary>
	public bool m_fadeOut;
	/// <summary>
	/// Determines whether this instance has begun fading out.
	/// </summary>
	private bool m_hasBegunFadingOut = false;
	/// <summary>
	/// Time in seconds that the audio source will take to fade out.
	/// </summary>
	public float m_fadeOutTime = 1.0f;
	/// <summary>
	/// The time faded out so far.
	/// </summary>
	private float m_timeFadedOutSoFar = 0;
	/// <summary>
	/// The m_minimum random start delay.
	/// </summary>
	public float m_minRandomStartDelay;
	/// <summary>
	/// The m_maximum random start delay.
	/// </summary>
	public float m_maxRandomStartDelay;
	/// <summary>
	/// The m_random start delay.
	/// </summary>
	private float m_randomStartDelay;
	/// <summary>
	/// The m_waiting to play.
	/// </summary>
	private bool m_waitingToPlay = false;
	/// <summary>
	/// The m_what to play after delay.
	/// </summary>
	private AudioGroup m_whatToPlayAfterDelay;
	/// <summary>
	/// The m_fade out max volume.
	/// </summary>
	private float m_fadeOutMaxVolume = 1;
	/// <summary>
	/// The m_audio groups.
	/// </summary>
	public AudioGroup[] m_audioGroups;
	/// <summary>
	/// The m_audio source.
	/// </summary>
	private AudioSource m_audioSource;
	/// <summary>
	/// The m_random player.
	/// </summary>
	private Random_Volume_Pitch m_randomPlayer;
	/// <summary>
	/// Unity callback for frame start before first frame.
	/// </summary>
	private void Start()
	{
		m_audioSource = GetComponent<AudioSource>();
		m_randomPlayer = GetComponent<Random_Volume_Pitch>();
		foreach(AudioGroup ag in m_audioGroups){ag.Init ();}
		// Snapshot so the first Update only reacts to a real change in play state, not to the
		// initial value.
		m_previousIsPlaying = IsPlaying ();
	}
	/// <summary>
	/// Determines whether this instance is playing.
	/// </summary>
	/// <returns></returns>
	public bool IsPlaying()
	{
		return m_audioSource.isPlaying;
	}
	/// <summary>
	/// If this instance is done fading, done playing, and other stuff, then you can disable it.
	/// </summary>
	/// <returns></returns>
	public bool CanBeDisabled()
	{
		// While a fade is still in progress the volume is still being driven, so disabling now
		// would cut the tail short.
		if(m_fadeOut && m_hasBegunFadingOut && m_timeFadedOutSoFar < m_fadeOutTime)
		{
			return false;
		}
		// A pending delayed start would be lost if the component were disabled before the delay
		// runs out.
		if(m_waitingToPlay)
		{
			return false;
		}
		return true; 
	}
	/// <summary>
	/// The m_previous is playing.
	/// </summary>
	private bool m_previousIsPlaying;
	/// <summary>
	/// Unity callback for frame updates.
	/// </summary>
	private void Update()
	{
		bool isPlaying = m_audioSource.isPlaying;
		// Only the playing-to-stopped edge calls Stop, so a source that stays silent does not
		// restart the fade every frame.
		if(isPlaying != m_previousIsPlaying)
		{
			if(isPlaying == false)
			{
				Stop ();
			}
		}
		// Each frame advances the fade by deltaTime; with m_fadeOutTime 1.0 and 60 fps the volume
		// drops by about 1/60 per frame.
		if(m_fadeOut && m_hasBegunFadingOut && m_timeFadedOutSoFar < m_fadeOutTime)
		{
			m_timeFadedOutSoFar += Time.deltaTime;
			float lerpAmount = (m_timeFadedOutSoFar/m_fadeOutTime);
			m_audioSource.audio.volume = Mathf.Lerp (m_fadeOutMaxVolume, 0, lerpAmount);

			// Lerp clamps at 0 once the elapsed time reaches the fade time, so the source is
			// stopped on the last fade frame.
			if(m_audioSource.audio.volume <= 0)
			{
				m_audioSource.Stop ();
			}
		}

		if(m_waitingToPlay)
		{
			m_randomStartDelay -= Time.deltaTime;
			if(m_randomStartDelay <= 0)
			{
				//Waiting's over, time to play ur tune
				m_waitingToPlay = false;
				// The group stored at PlayIndexed is played here, so m_whatToPlayAfterDelay is
				// only read while m_waitingToPlay is true.
				Play(m_whatToPlayAfterDelay);
			}
		}

		// Must stay last so the next frame compares against this frame's state.
		m_previousIsPlaying = isPlaying;
	}
	/// <summary>
	/// Stop this instance, fading out if we need to.
	/// </summary>
	public void Stop()
	{
		if(m_fadeOut)
		{
			m_hasBegunFadingOut = true;
			// The fade always starts from full volume, not from the source's current volume.
			m_fadeOutMaxVolume = 1;
			m_timeFadedOutSoFar = 0;
		}
		else
		{
			m_audioSource.Stop ();
		}
	}

    /// <summary>
    /// Play the audio group at the specified index
    /// </summary>
    /// <param name="index"></param>
	public void PlayIndexed(int index)
	{
		// Resetting the fade state first keeps an earlier Stop from fading out the newly started
		// sound.
		m_timeFadedOutSoFar = 0;
		m_hasBegunFadingOut = false;
		float delayModifier = Random.value;
		// Example: min 0.5, max 2, Random.value 0.4 gives 0.5+0.4*(2-0.5) = 1.1 s delay; any result at
		// or below zero plays at once.
		m_randomStartDelay = m_minRandomStartDelay + (delayModifier * (m_maxRandomStartDelay - m_minRandomStartDelay));
		if (m_randomStartDelay <= 0)
		{
			Play(m_audioGroups[index]);
		}
		else
		{
			m_whatToPlayAfterDelay = m_audioGroups[index];//This will enter an empty audiogroup if indexed audio group was empty
			m_waitingToPlay = true;
		}
	}

    /// <summary>
    /// Play the specified AudioGroup.
    /// </summary>
    /// <param name="ag">Ag.</param>
	public void Play( AudioGroup ag )
	{
		m_timeFadedOutSoFar = 0;
		m_hasBegunFadingOut = false;
		// An empty clip list falls back to the Random_Volume_Pitch component playing whatever the
		// source already holds.
		if ( ag.m_clipList.Length == 0 )
		{
			m_randomPlayer.Play();
		}
		else
		{
			ag.Play(m_audioSource, m_randomPlayer);
		}
	}

	/// <summary>
	/// Name lookup ignores case and plays only the first matching group; no match does nothing.
	/// </summary>
	private void PlayAudioGroupEvent(string audioGroupName)
	{
		m_timeFadedOutSoFar = 0;
		m_hasBegunFadingOut = false;
		audioGroupName = audioGroupName.ToLower();
		foreach ( AudioGroup ag in m_audioGroups )
		{
			if ( ag.m_name.ToLower() == audioGroupName )
			{
				Play(ag);
				return;
			}
		}
	}
}
