/*
 * Plays up to three optional sources in sequence: a start clip, a looping bed and an end clip,
 * each with its own delay and a linear or squared fade-in. Start records each source's inspector
 * volume as its base level, applies the game volume and zeroes any source that will fade in.
 * Update then advances three independent per-source state machines each frame, and the end source
 * reaching its delay is the only thing that starts the loop's fade-out.
 */
using UnityEngine;

public class Loop_Player : MonoBehaviour {
	
	public AudioSource start;
	public float delayTimeStart;
	public float fadeInTimeStart;
	public CurveType startCurveIn;

	public AudioSource loop;
	public float delayTimeLoop;
	public float fadeInTimeLoop;
	public CurveType loopCurveIn;

	public float fadeOutTimeLoop;
	public CurveType loopCurveOut;

	public AudioSource end;
	public float delayTimeEnd;
	public float fadeInTimeEnd;
	public CurveType endCurveIn;
	
	
	/// <summary>
	/// Base volumes captured in Start; every level set later is a fraction of base times
	/// globalVolume.
	/// </summary>
	private float startAudioVolume;
	private float loopAudioVolume;
	private float endAudioVolume;

	private float globalVolume;
	
	
	private float delayTimeStartElapsed = 0.0f;
	private float fadeInTimeStartElapsed = 0.0f;
	private bool startFinished = false;
	
	
	private float delayTimeLoopElapsed = 0.0f;
	private float fadeInTimeLoopElapsed = 0.0f;
	private float fadeOutTimeLoopElapsed = 0.0f;
	private bool loopFadeInFinished = false;
	private bool loopFadeOutFinished = false;
	private bool loopFadeOutStarted = false;
	
	private float delayTimeEndElapsed = 0.0f;
	private float fadeInTimeEndElapsed = 0.0f;
	private bool endFinished = false;

	/// <summary>
	/// Sets each source straight to base times volume; during a fade the next Update step
	/// overwrites it.
	/// </summary>
	public void SetVolume( float volume )
	{
		globalVolume = volume;
		if ( start != null )
		{
			start.audio.volume = startAudioVolume * globalVolume;
		}
		if ( loop != null )
		{
			loop.audio.volume = loopAudioVolume * globalVolume;
		}
		if ( end != null )
		{
			end.audio.volume = endAudioVolume * globalVolume;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		if(start != null)
		{
			startAudioVolume = start.audio.volume;
			if(fadeInTimeStart > 0){start.audio.volume = 0;}
		}
		
		if(loop != null)
		{
			loopAudioVolume = loop.audio.volume;
			loop.audio.loop = true;
			if(fadeInTimeLoop > 0){loop.audio.volume = 0;}
		}
		
		if(end != null)
		{
			endAudioVolume = end.audio.volume;
		}

		PlayerGameSettingsManager.Instance.GameAudio = this;
		SetVolume( PlayerGameSettingsManager.Instance.Settings.GameVolume );
		// SetVolume just restored full levels, so sources with a fade-in are zeroed again; end is
		// zeroed only here.
		if(start != null && fadeInTimeStart > 0){start.audio.volume = 0;}
		if(loop != null && fadeInTimeLoop > 0){loop.audio.volume = 0;}
		if(end != null && fadeInTimeEnd > 0){end.audio.volume = 0;}

		Play ();
	}

	void Play()
	{

    }
	
	// Update is called once per frame
	void Update () {
				// A destroyed or unassigned source converts to false, skipping its whole state
				// machine.
				if ( start )
				{
						// start audio clip plays only once, fades in over time
						if ( delayTimeStartElapsed <= delayTimeStart )
						{
							
							// Delay playing object until start time reached
							delayTimeStartElapsed += Time.deltaTime;
							// Plays once, on the first frame the elapsed time passes the delay:
							// with delay 0.5 and 0.2 s frames it reaches 0.2, 0.4, 0.6 and plays
							// on the third; a delay of 0 plays on the first Update.
							if ( start && delayTimeStartElapsed > delayTimeStart )
							{
								start.audio.Play();
							}
							
						}
						else if ( fadeInTimeStartElapsed < fadeInTimeStart )
						{		
							// Fade in start audio clip until fade time reached
							
							if ( start != null )
							{
								if ( startCurveIn == CurveType.Linear )
								{
									start.audio.volume = ( fadeInTimeStartElapsed / fadeInTimeStart ) * startAudioVolume * globalVolume;
								}
								else
								{
									// The squared curve starts slower: at 1 s of a 2 s fade,
									// linear gives 0.5 of the full level and this gives 0.25.
									start.audio.volume = ( fadeInTimeStartElapsed / fadeInTimeStart ) * ( fadeInTimeStartElapsed / fadeInTimeStart ) * startAudioVolume * globalVolume;
								}
							}
							// Time advances after the volume is set, so the first fade frame is
							// silent and the last stays below full; the next branch snaps it to
							// full once.
							fadeInTimeStartElapsed += Time.deltaTime;
						}
						else if ( startFinished == false )
						{
							// When fade is finished, make sure the audio 
							if ( start != null )
							{
								start.audio.volume = startAudioVolume * globalVolume;
							}
							startFinished = true;
						}
					
				}
				
				
				if ( loop )
				{
						// Branches run in order, so a fade-out requested by the end source waits
						// until the loop's own delay and fade-in are done.
						if ( delayTimeLoopElapsed <= delayTimeLoop )
						{
							
							// Delay playing object until start time reached
							delayTimeLoopElapsed += Time.deltaTime;
							if ( delayTimeLoopElapsed > delayTimeLoop )
							{
								loop.audio.Play();
							}
							
						}
						else if ( fadeInTimeLoopElapsed < fadeInTimeLoop )
						{		
							// Fade in start audio clip until fade time reached
							
							if ( loop != null )
							{
								if ( loopCurveIn == CurveType.Linear )
								{
									loop.audio.volume = ( fadeInTimeLoopElapsed / fadeInTimeLoop ) * loopAudioVolume * globalVolume;
								}
								else
								{
									loop.audio.volume = ( fadeInTimeLoopElapsed / fadeInTimeLoop ) * ( fadeInTimeLoopElapsed / fadeInTimeLoop ) * loopAudioVolume * globalVolume;
								}
							}
							fadeInTimeLoopElapsed += Time.deltaTime;
						}
						else if ( loopFadeInFinished == false )
						{
							// When fade is finished, make sure the audio 
							if ( loop != null )
							{
								loop.audio.volume = loopAudioVolume * globalVolume;
							}
							loopFadeInFinished = true;
						}
						else if ( fadeOutTimeLoopElapsed < fadeOutTimeLoop && loopFadeOutStarted )
						{
							if ( loop != null )
							{
								if ( loopCurveOut == CurveType.Linear )
								{
									// With a 2 s fade-out at 0.5 s elapsed, linear gives 0.75 and
									// the squared curve 0.5625 of the full level.
									loop.audio.volume = ( 1.0f - fadeOutTimeLoopElapsed / fadeOutTimeLoop ) * loopAudioVolume * globalVolume;
								}
								else
								{
									loop.audio.volume = ( 1.0f - fadeOutTimeLoopElapsed / fadeOutTimeLoop ) * ( 1.0f - fadeOutTimeLoopElapsed / fadeOutTimeLoop ) * loopAudioVolume * globalVolume;
								}
							}
							fadeOutTimeLoopElapsed += Time.deltaTime;
						}
						else if ( loopFadeOutFinished == false && loopFadeOutStarted )
						{
							// When fade is finished, make sure the audio 
							if ( loop != null )
							{
								// Clearing loop lets the current pass finish and stop; the volume
								// stays at the last fade step rather than zero.
								loop.audio.loop = false;
							}
							loopFadeOutFinished = true;
					
						}
				}
				
				if ( end )
				{
						if ( delayTimeEndElapsed <= delayTimeEnd )
						{
							
							// Delay playing object until start time reached
							delayTimeEndElapsed += Time.deltaTime;
							if ( end && delayTimeEndElapsed > delayTimeEnd )
							{
								Debug.Log(string.Empty + gameObject.name);
						
								end.audio.Play();
								// The only place the loop fade-out is enabled, so without an end
								// source the loop never fades; since the loop block already ran
								// this frame, the fade begins on the next Update.
								loopFadeOutStarted = true;//Loop will be the one to stop this now.
								
								
							}
							
						}
						else if ( fadeInTimeEndElapsed < fadeInTimeEnd )
						{		
							// Fade in start audio clip until fade time reached
							
							if ( end != null )
							{
								if ( endCurveIn == CurveType.Linear )
								{
									end.audio.volume = ( fadeInTimeEndElapsed / fadeInTimeEnd ) * endAudioVolume * globalVolume;
								}
								else
								{
									end.audio.volume = ( fadeInTimeEndElapsed / fadeInTimeEnd ) * ( fadeInTimeEndElapsed / fadeInTimeEnd ) * endAudioVolume * globalVolume;
								}
							}
							fadeInTimeEndElapsed += Time.deltaTime;
						}
						else if ( endFinished == false )
						{
							// When fade is finished, make sure the audio 
							if ( end != null )
							{
								end.audio.volume = endAudioVolume * globalVolume;
							}
							endFinished = true;
						}
					
				}
				
			
	}
}
