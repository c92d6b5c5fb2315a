// Stand-in for the NGUI UI library: UITweener and the Tween* components, and SpringPanel. They
// interpolate on the engine's frame loop (Update, Time.deltaTime) and report when they finish.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted;
	float mStartTime;
	float mFactor;
	float mSign = 1f;

	/// <summary>Factor change per second, negative while playing in reverse.</summary>
	public float amountPerDelta { get { return mSign * (duration > 0f ? 1f / duration : 1000f); } }

	protected void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime) return;
		// Progress here uses Time.deltaTime alone. NGUI's tweeners ignore the time scale by
		// default and step by real time, so in this stub a time scale of zero freezes them.
		mFactor += amountPerDelta * Time.deltaTime;
		if (style == Style.Loop && mFactor > 1f)
		{
			mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mSign = -mSign;
		}
		if (style == Style.Once && (mSign > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else Sample(mFactor, false);
	}

	/// <summary>Applies the easing method and curve to the factor and hands it to OnUpdate.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		// EaseInOut in this stub is the smoothstep val * val * (3 - 2 * val), where NGUI eases it
		// as val - sin(2π val) / 2π.
		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		else if (method == Method.EaseInOut) val = val * val * (3f - 2f * val);
		if (animationCurve != null && animationCurve.length > 0) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	public void Play(bool forward)
	{
		mSign = forward ? 1f : -1f;
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Gets or adds the tweener on the object and starts it from the beginning, playing forward once.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mSign = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}

	/// <summary>A tween of no duration jumps to its end at once.</summary>
	protected void EndIfInstant()
	{
		if (duration <= 0f)
		{
			Sample(1f, true);
			enabled = false;
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		comp.EndIfInstant();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		comp.EndIfInstant();
		return comp;
	}
}

/// <summary>Turns between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}
}

/// <summary>Tweens the colour of the widget on its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	/// <summary>
	/// Only a UIWidget's colour is tweened here. NGUI's TweenColor also drives a renderer's
	/// material colour or a light when there is no widget.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		comp.EndIfInstant();
		return comp;
	}
}

/// <summary>Tweens the alpha of the widget, or else the panel, on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			else if (GetComponent<UIPanel>() != null) GetComponent<UIPanel>().alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		comp.EndIfInstant();
		return comp;
	}
}

/// <summary>Springs a panel's local position to a target, moving its clip with it, then stops.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;

	protected void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		UIDraggablePanel drag = GetComponent<UIDraggablePanel>();
		if (drag != null) drag.MoveRelative(after - before);
		else transform.localPosition = after;
		if (!enabled && onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
