using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicCoroutineHolder : MonoBehaviour, IDoNotStopCoroutinesOnLevelLoad { }

/// <summary>
/// Music manager.
/// Stack of different Music "modules" that allow us to track the changes in music more easily.
/// It can play a few different types of music at this time:
/// Shuffled music - Normal music that changes over time.
/// Single track  - Play a single clip, chase it with another clip (short stinger to alert players of the change ).
/// Looped track - Only valid for music that fadeable seamlessly - keeps looping a track for an unknown amount of time.
/// </summary>
public class MusicManager : Singleton<MusicManager> 
{
    [Serializable]
    public class ShuffledMusicInfo
    {
        public AudioClip[] Tracks = new AudioClip[0];
        public float SecondsBeforeFirstTrack = 1.0f;
        public float SecondsBetweenTracks = 30.0f;
    }

    [Serializable]
    public class LoopingTrackInfo
    {
        // True if this loop should fade out on exit, False for just stopping.
        public bool Fade = false;
        public AudioClip Track;
        // Optional audio clip to play a single time when starting the track initially
        public AudioClip Intro;
        // Optional audio clip to play a single time when removing the track initially
        public AudioClip Exit;
    }

    [SerializeField]
    private AudioClip SilenceClip = null;

    /// <summary>
    /// The m_looping silence.
    /// </summary>
    private LoopingTrackInfo m_loopingSilence = null;

    [SerializeField]
    private MusicManager.ShuffledMusicInfo m_shuffledMusicInfo = new MusicManager.ShuffledMusicInfo();

    [SerializeField]
    private Stack<MusicModule> m_stack = new Stack<MusicModule>();

    private void Awake() 
    {
        if (Initialized())
        {
            Destroy(gameObject);
            return;
        }

        InitializeSingletonInstance(this);
        DontDestroyOnLoad(gameObject);

        // The shuffled module sits at the bottom of the stack, so every pushed module eventually
        // returns to it.
        m_stack.Push(new ShuffledMusicModule(gameObject, m_shuffledMusicInfo));
        m_stack.Peek().Start();

        // manages generic effect audio
        gameObject.AddComponent<EffectAudioManager>();
    }

    // Game manager doesn't have children so we are monitoring coroutine.
    public void Update()
    {
        // When the top module finishes it is removed and the one below restarts its coroutine from
        // scratch.
        if (m_stack.Peek().Done)
        {
            m_stack.Peek().CleanUp();
            m_stack.Pop();
            while (m_stack.Peek().Done)
            {
                m_stack.Peek().CleanUp();
                m_stack.Pop();
            }
            m_stack.Peek().Start();
        }
    }

    /// <summary>
    /// Plays the track.
    /// </summary>
    /// <param name="musicClip">Music clip.</param>
    /// <param name="stingerClip">Stinger clip.</param>
    public void PlayTrack(AudioClip musicClip, AudioClip stingerClip)
    {
        // The current module is halted before pushing, so only the top module ever plays.
        m_stack.Peek().Stop();
        m_stack.Push(new SingleTrackModule(gameObject, musicClip, stingerClip));
        m_stack.Peek().Start();
    }

    /// <summary>
    /// Pushes the looped track - only call on tracks that you know will be popped later, otherwise you will loop silence through wrong clip.
    /// </summary>
    /// <param name="info">Info for the track we're playing.</param>
    public void PushLoopedTrack(LoopingTrackInfo info)
    {
        // Pushing the same looped track again only raises its panel count instead of stacking a
        // duplicate.
        LoopedTrackModule loopedModuleOnTop = m_stack.Peek() as LoopedTrackModule;
        if (loopedModuleOnTop != null &&
            loopedModuleOnTop.ActiveClip == info.Track)
        {
            loopedModuleOnTop.AddPanel();
        }
        else 
        {
            m_stack.Peek().Stop();
            m_stack.Push(new LoopedTrackModule(gameObject, info));
            m_stack.Peek().Start();
        }
    }

    /// <summary>
    /// Pops the looped track.
    /// </summary>
    /// <param name="info"></param>
    public void PopLoopedTrack(LoopingTrackInfo info)
    {
        // Ignored unless the top module is a looped module playing this track.
        LoopedTrackModule loopedModuleOnTop = m_stack.Peek() as LoopedTrackModule;
        if (loopedModuleOnTop != null &&
            loopedModuleOnTop.ActiveClip == info.Track)
        {
            loopedModuleOnTop.RemovePanel();
        }
    }

    public void PushLoopingSilence()
    {
        m_loopingSilence = new LoopingTrackInfo();
        m_loopingSilence.Track = Singleton<MusicManager>.Instance.SilenceClip;
        PushLoopedTrack(m_loopingSilence);
    }

    public void PopLoopingSilence()
    {
        PopLoopedTrack(m_loopingSilence);
    }

    private void OnApplicationPause(bool lostFocus)
    {
        if (m_stack.Count > 0)
        {
            // Music is muted on pause; on resume volume comes back after a 2 second wait.
            AudioListener.volume = 0;
            if ( lostFocus == false )
            {
                StartCoroutine( RestoreVolume() );
            }
        }
    }

    private IEnumerator RestoreVolume()
    {
        yield return new WaitForSeconds( 2.0f );
        AudioListener.volume = 1;
    }

    /// <summary>
    /// Music Module - Each MusicModule has an audio source.
    /// </summary>
    private abstract class MusicModule
    {
        protected readonly AudioSource m_audioSource;
        protected readonly MusicCoroutineHolder m_musicCoroutineHolder;
        protected bool m_done;
        protected float Volume { get { return PlayerGameSettingsManager.Instance.Settings.MusicVolume; } }
        
        public MusicModule(GameObject audioSourceHolder)
        {
            // Each module adds its own AudioSource and coroutine holder to the shared object,
            // removed again in CleanUp.
            m_audioSource = audioSourceHolder.gameObject.AddComponent<AudioSource>();
            m_musicCoroutineHolder = audioSourceHolder.gameObject.AddComponent<MusicCoroutineHolder>();
        }

        /// <summary>
        /// Handles the coroutine that triggers the music playing.
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerator Play();
        
        /// <summary>
        /// Returns true when this music 
        /// </summary>
        public virtual bool Done { get { return m_done; } }
        
        public virtual void CleanUp()
        {
            Destroy(m_audioSource);
            Destroy(m_musicCoroutineHolder);
        }
        
        public void Start()
        {
            m_musicCoroutineHolder.StartCoroutine(Play());
        }
        
        public virtual void Stop()
        {
            m_musicCoroutineHolder.StopAllCoroutines();
            m_audioSource.Stop();
        }

        /// <summary>
        /// Plays the one shot.
        /// Coroutines only work on monobehaviors, and this is not a monobehavior, but when a coroutine as calling this has something done to it we also want to be able to fade out, so this adds a single track audio source for it
        /// and plays it on that.
        /// </summary>
        /// <returns>The one shot.</returns>
        /// <param name="clip">Clip.</param>
        protected IEnumerator PlayOneShot(AudioClip clip)
        {
            // A separate source lets the stinger or intro play while the module's main source
            // stays free.
            AudioSource oneShotSource = m_audioSource.gameObject.AddComponent<AudioSource>();
            oneShotSource.PlayOneShot(clip, Volume);
            yield return new WaitForSeconds(clip.length);
            Destroy(oneShotSource);
        }
    }

    /// <summary>
    /// Music module for shuffled music
    /// </summary>
    private class ShuffledMusicModule : MusicModule
    {
        private readonly ShuffledMusicInfo m_info;
        private int m_trackIndex = 0;
        private int[] m_trackOrder;
        private bool m_firstTime = true;
        public ShuffledMusicModule(GameObject audioSourceHolder, ShuffledMusicInfo info) : base(audioSourceHolder)
        {
            m_info = info;
            m_trackOrder = Util.Shuffle(m_info.Tracks.Length);
        }
        
        protected override IEnumerator Play() 
        {
            while (true)
            {
                // wait on other music aspects to get setup so that when we 
                // get a game level we get silence for the first song heard.
                yield return new WaitForSeconds(m_firstTime ? m_info.SecondsBeforeFirstTrack : m_info.SecondsBetweenTracks);
                m_firstTime = false;

                // When every track has played a new order is drawn, redrawn while its first track
                // repeats the last one, for more than two tracks.
                if ( m_trackIndex == m_info.Tracks.Length )
                {
                    int[] newTrackOrder = Util.Shuffle(m_info.Tracks.Length);
                    // With two or fewer tracks the repeat check is skipped, since redrawing could
                    // loop for a long time.
                    while (newTrackOrder[0] == m_trackOrder[m_info.Tracks.Length-1] && m_info.Tracks.Length > 2)
                    {
                        newTrackOrder = Util.Shuffle(m_info.Tracks.Length);
                    }
                    m_trackOrder = newTrackOrder;
                    m_trackIndex = 0;
                }
                
                // Post-increment: the index points at the next track once this one is chosen.
                AudioClip clip = m_info.Tracks[m_trackOrder[m_trackIndex++]];
                
                m_audioSource.PlayOneShot(clip, Volume);
                yield return new WaitForSeconds(clip.length);
            }
        }
    }
    
    /// <summary>
    /// Music module for single track music
    /// </summary>
    private class SingleTrackModule : MusicModule
    {
        protected readonly AudioClip m_musicClip;
        protected readonly AudioClip m_stingerClip;

        public SingleTrackModule(GameObject audioSourceHolder, AudioClip musicClip, AudioClip stingerClip) : base(audioSourceHolder)
        {
            m_musicClip = musicClip;
            m_stingerClip = stingerClip;
        }
        
        protected override IEnumerator Play() 
        {
            // quickly alert player of track change
            if (m_stingerClip != null)
            {
                // The music waits until the stinger has finished playing.
                yield return CoroutineKeeper.Instance().StartCoroutine(PlayOneShot(m_stingerClip));
            }

            m_audioSource.PlayOneShot(m_musicClip, Volume);
            yield return new WaitForSeconds(m_musicClip.length);

            m_done = true;
        }

        public override void Stop()
        {
            base.Stop();
            // Stop ends this module for good; the manager pops it on its next Update.
            m_audioSource.volume = 0;
            m_done = true;
        }
    }
    
    /// <summary>
    /// Music module for looped track music
    /// </summary>
    private class LoopedTrackModule : MusicModule
    {
        private const float FadeTime = 3.0f;
        private readonly LoopingTrackInfo m_info;
        private bool m_playedIntro = false;
        private bool m_fading = false;
        /// <summary>
        /// Starts at 1 for the push that created it; each further push of the same track adds one.
        /// </summary>
        private int m_panelDepth = 1;

        public LoopedTrackModule(GameObject audioSourceHolder, LoopingTrackInfo info) : base(audioSourceHolder)
        {
            m_info = info;
        }

        /// <summary>
        /// When the depth count goes down to zero, I KNOW that the song is wrapping up.
        /// </summary>
        public AudioClip ActiveClip
        {
            get { return m_info.Track; }
        }

        public void AddPanel()
        {
            ++m_panelDepth;
        }

        /// <summary>
        /// Emergency stopping....means we go silent.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            // Stopping during a fade ends the module at once; otherwise it stays on the stack and
            // plays again when restarted.
            if (m_fading)
            {
                m_audioSource.volume = 0;
                m_done = true;
            }
        }

        public void RemovePanel()
        {
            --m_panelDepth;
            // With Fade set the module is only done when FadeOut ends, and a fade is started only
            // once no panels remain.
            m_done = m_panelDepth <= 0;
            if ( m_done && m_info.Fade )
            {
                m_done = false;
                m_musicCoroutineHolder.StartCoroutine(FadeOut());
            }
            else if (m_done && m_info.Exit != null)
            {
                CoroutineKeeper.Instance().StartCoroutine(PlayOneShot(m_info.Exit));
            }
            
        }

        protected override IEnumerator Play()
        {
            // The intro plays only once, even if the module is stopped and started again.
            if (m_info.Intro != null && !m_playedIntro)
            {
                m_playedIntro = true;
                yield return CoroutineKeeper.Instance().StartCoroutine(PlayOneShot(m_info.Intro));
            }

            while (true)
            {
                m_audioSource.PlayOneShot(m_info.Track, Volume);
                yield return new WaitForSeconds(m_info.Track.length);
            }
        }
        
        private IEnumerator FadeOut()
        {
            m_fading = true;
            float time = FadeTime;
            while (time > 0f)
            {
                time -= Time.deltaTime;
                // Example: with FadeTime 3, after 1.5 s the volume is 0.5.
                m_audioSource.volume = time / FadeTime;
                yield return new WaitForEndOfFrame();
            }
            
            m_done = true;
        }
    }
}
