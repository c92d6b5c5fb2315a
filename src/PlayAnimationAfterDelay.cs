/*
 * Waits m_delay seconds after Start, then cross-fades the Animation component into m_clip,
 * registering the clip first if needed, and plays the optional audio clip once. Update copies the
 * game volume setting onto the AudioSource every frame, so volume changes take effect during
 * playback.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(AudioSource))]
public class PlayAnimationAfterDelay : MonoBehaviour {

    [SerializeField]
    AnimationClip m_clip;
    [SerializeField]
    AudioClip m_audioClip;
    [SerializeField]
    float m_delay;
    [SerializeField]
    float m_crossFadeTime;

    public void Start() {
        StartCoroutine(PlayAnim());
    }
    public void Update() {
        this.audio.volume = PlayerGameSettingsManager.Instance.Settings.GameVolume;
    }

    IEnumerator PlayAnim() {
        yield return new WaitForSeconds(m_delay);
        Animation animation = GetComponent<Animation>();
        if (animation.GetClip(m_clip.name) == null) {
            animation.AddClip(m_clip, m_clip.name);
        }
        // Cross-fading blends out whatever is playing over m_crossFadeTime seconds instead of
        // cutting.
        animation.CrossFade(m_clip.name, m_crossFadeTime);

        if (m_audioClip != null)
        {
            this.audio.PlayOneShot(m_audioClip);
        }
    }
}
