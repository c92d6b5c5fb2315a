/*
 * At start, plays m_clip on the required Animation component and first adds the clip if it isn't
 * registered. It then jumps the clip to m_offset seconds, clamped between 0 and the clip length,
 * and samples once so the offset pose shows at once.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationOffset : MonoBehaviour {

    [SerializeField]
    AnimationClip m_clip;
    [SerializeField]
    float m_offset;

    public void Start() {
        Animation anim = GetComponent<Animation>();
        if (anim.GetClip(m_clip.name) == null) {
            anim.AddClip(m_clip, m_clip.name);
        }

        anim.Play(m_clip.name);
        anim[m_clip.name].time = Mathf.Clamp(m_offset, 0, anim[m_clip.name].length);
        anim.Sample();
    }
}
