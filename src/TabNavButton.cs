using UnityEngine;
using System.Collections;
using System;

public class TabNavButton : MonoBehaviour
{
    public enum PositionState
    {
        Minimized,
        Maximized,
    };

    /// <summary>
    /// Minimized position = the node position minus this offset, which is 250 units lower by
    /// default.
    /// </summary>
    public Vector3                  m_MinimizeOffset = new Vector3(0, 250, 0);
    public TabNavConfig             ButtonConfiguration;
    public GameObject               ParentContainer;

    public FxRig                    MinimizeEffect;
    public FxRig                    SpecialTapEffect;
    public FxRig                    MaximizeEffect;

    public float                    AnimationDelayTime                  = 0.2f;
    public bool                     SpecialTapEnabled                   = true;

    private float                   m_TransitionSeconds                 = 0.25f;

    /// <summary>
    /// This is a weird callback, but we (for now), have to use this to respond to the effect
    /// We used to use the UIPlayAnimation::OnFinished event, however since we have more than 1 animation (particles, dude, open, close, etc)
    /// It would be a bit harder to hook into more than 1 event. So we use this so we can have wrench rattling, dude popping out, etc etc
    /// </summary>
    private void OnTabNavMinimized()
    {
        if (MinimizeEffect != null)
        {
            if (MaximizeEffect != null)
            {
                MaximizeEffect.Kill();
            }
            MinimizeEffect.Play(this);
        }
    }

    private void OnTabNavMaximized()
    {
        if (MaximizeEffect != null)
        {
            if (MinimizeEffect != null)
            {
                MinimizeEffect.Kill();
            }
            MaximizeEffect.Play(this);
        }
    }

    public void Minimize(bool showFX)
    {
        // Stops any running slide so two transitions never move the container at the same time.
        StopAllCoroutines();

        if (showFX)
        {
            OnTabNavMinimized();
        }
        StartCoroutine(Transition(ParentContainer, ButtonConfiguration.AnimationNode.transform.localPosition - m_MinimizeOffset,
            () => {return;}));
    }

    public void Maximize(bool showFX)
    {
        StopAllCoroutines();

        if (showFX)
        {
            OnTabNavMaximized();
        }
        StartCoroutine(Transition(ParentContainer, ButtonConfiguration.AnimationNode.transform.localPosition,
            () => 
            {
                // The collider is only enabled again after a maximize finishes, so minimized tabs
                // cannot be clicked.
                collider.enabled = true;
            }));
    }

    public void TransitionInstantly(bool maximized)
    {
        StopAllCoroutines();
        ParentContainer.transform.localPosition = ButtonConfiguration.AnimationNode.transform.localPosition - (maximized ? Vector3.zero : m_MinimizeOffset);
        collider.enabled = maximized;
    }

    // this function is used to slide a nav button INSIDE the nav bar
    // this code was formerly in the Nav Button class, but we moved it here 
    // because we wish to use the Transition Effects class to manage
    // how it's removed from the nav bar
    private IEnumerator Transition(GameObject button, Vector3 target, Action onTransitionComplete)
    {
        // Disable our collider while we're transitioning
        collider.enabled = false;

        // Offset
        yield return new WaitForSeconds(AnimationDelayTime);
        
        // Transition
        float sliderStartTime = Time.time;
        Vector3 startPos = button.transform.localPosition;
        float curTime = sliderStartTime;
        // t goes from 0 toward 1 over m_TransitionSeconds. With 0.25 s, a frame at 0.1 s gives t =
        // 0.4.
        while (curTime < sliderStartTime + m_TransitionSeconds && button != null)
        {
            float t = (curTime - sliderStartTime) / m_TransitionSeconds;
            button.transform.localPosition = Vector3.Lerp(startPos, target, t);
            yield return new WaitForEndOfFrame();
            curTime = Time.time;
        }

        // Snaps to the exact target, because the loop ends before t reaches 1.
        button.transform.localPosition = target;
        onTransitionComplete();
    }

    public void OnClick()
    {
        if (SpecialTapEffect != null && SpecialTapEnabled)
        {
            // Kills the tap effect first so quick repeated taps restart it rather than stacking.
            SpecialTapEffect.Kill();
            SpecialTapEffect.Play(this);
        }
    }
}
