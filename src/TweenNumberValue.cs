/*
 * Tweens a UILabel's text between two numbers. On each update it writes the blended value, rounded
 * to an int, with a leading plus sign when positive. It calls NumberTickCallback whenever the
 * shown text changes.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/Tween/Number Value")]
public class TweenNumberValue : UITweener
{
	public float from;
	public float to;
	
	public UILabel label;
    
    private string oldText;
    public Action NumberTickCallback;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if(label != null)
		{
            oldText = label.text;
			// Linear blend, for example from 0 to 10 at factor 0.3 gives 3, shown as "+3"; zero
			// and negative values get no sign.
			int val = (int)(Mathf.RoundToInt(from * (1f - factor) + to * factor));
			label.text = (val>0? "+" : string.Empty) + val;

            if(NumberTickCallback != null && oldText != label.text)
            {
                NumberTickCallback();
            }
		}
	}

	public static TweenNumberValue Begin(GameObject go, float duration, float value)
	{
		TweenNumberValue comp = UITweener.Begin<TweenNumberValue>(go, duration);
		comp.label = go.GetComponent<UILabel>();
		comp.from = int.Parse( comp.label.text );
		comp.to = value;
		return comp;
	}
}
