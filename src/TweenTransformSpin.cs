/*
 * A UITweener that moves and scales a transform toward a target while spinning it at a fixed rate.
 * If no from transform is given, it starts from the position and scale recorded on the first
 * update.
 */
using UnityEngine;

public class TweenTransformSpin : UITweener
{
    public Transform from;
    public Transform to;
    public Vector3 rotationsPerSecond = new Vector3(0f, 0f, 0f);
    public bool parentWhenFinished;

    Transform mTrans;
    Vector3 mPos;
    Vector3 mScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to != null)
        {
            // The start position and scale are captured only once, on the first update that has a
            // target.
            if (mTrans == null)
            {
                mTrans = transform;
                mPos = mTrans.position;
                mScale = mTrans.localScale;
            }

            if (from != null)
            {
                mTrans.position = from.position * (1f - factor) + to.position * factor;
                mTrans.localScale = from.localScale * (1f - factor) + to.localScale * factor;
            }
            else
            {
                mTrans.position = mPos * (1f - factor) + to.position * factor;
                mTrans.localScale = mScale * (1f - factor) + to.localScale * factor;
            }

            // The spin uses real frame time rather than the tween factor, so it keeps the same
            // speed whatever the tween's curve.
            ApplyDelta(Time.deltaTime);

            if (parentWhenFinished && isFinished)
            {
                mTrans.parent = to;
            }
        }
    }

    public void ApplyDelta(float delta)
    {
        // rotationsPerSecond is in turns per second. For example, (0,0,1) over 0.5 s gives 180
        // degrees about z, applied in local space on top of the current rotation.
        delta *= 360;
        Quaternion rotation = Quaternion.Euler(rotationsPerSecond * delta);

        mTrans.rotation = mTrans.rotation * rotation;
    }

    static public TweenTransformSpin Begin(GameObject go, float duration, Transform to)
    {
        return Begin(go, duration, null, to);
    }

    static public TweenTransformSpin Begin(GameObject go, float duration, Transform from, Transform to)
    {
        TweenTransformSpin comp = UITweener.Begin<TweenTransformSpin>(go, duration);
        comp.from = from;
        comp.to = to;

        // A zero or negative duration jumps straight to the end state and disables the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
