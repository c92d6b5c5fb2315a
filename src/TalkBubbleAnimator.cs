/*
 * Plays a talk bubble's intro and then queues its idle clip on Start. GoAway plays the exit clip
 * and destroys the object once that clip has run. Clips are registered under their own names
 * before playing.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class TalkBubbleAnimator : MonoBehaviour {
    
    private Animation m_animation;

    [SerializeField]
    private AnimationClip m_bubbleIntro;

    [SerializeField]
    private AnimationClip m_bubbleIdle;

    [SerializeField]
    private AnimationClip m_bubbleExit;

    private void Awake()
    {
        m_animation = GetComponent<Animation>();
    }

    // Use this for initialization
    private void Start()
    {
        m_animation.AddClip(m_bubbleIntro, m_bubbleIntro.name);
        m_animation.AddClip(m_bubbleIdle, m_bubbleIdle.name);
        m_animation.AddClip(m_bubbleExit, m_bubbleExit.name);

        m_animation.Play(m_bubbleIntro.name);
        m_animation.PlayQueued(m_bubbleIdle.name);
    }

    public void GoAway()
    {
        m_animation.Play(m_bubbleExit.name);
        // The destroy delay equals the exit clip's length, so the object lasts until the exit
        // animation ends.
        Destroy(gameObject, m_bubbleExit.length);
    }
}
