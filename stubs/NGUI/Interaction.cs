// Stand-in for the NGUI UI library: UICamera's event state, the event listener, buttons, checkbox,
// input field and slider. They act on the messages the event system sends (OnClick, OnPress,
// OnDoubleClick, OnInput...); headless, the host or a test sends those messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject current;
	}

	static List<UICamera> mList = new List<UICamera>();

	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static UICamera current;
	public static GameObject genericEventHandler;

	public bool allowMultiTouch = true;
	public bool stickyPress = true;

	void OnEnable() { mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	/// <summary>The event camera whose culling mask includes the layer.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera cam in mList)
		{
			Camera c = cam.GetComponent<Camera>();
			if (c != null && (c.cullingMask & (1 << layer)) != 0) return cam;
		}
		return null;
	}
}

/// <summary>Hands the events its object receives on to delegates.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	public BoolDelegate onPress;

	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

/// <summary>Sends functionName to the target (or its own object) when the chosen event arrives.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnHover(bool isOver) { if (enabled && trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut)) Send(); }
	void OnPress(bool isPressed) { if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }
	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
			{
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Colours its target widget for the enabled or disabled state.</summary>
public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	bool mInit;
	Color mDefaultColor;

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		UIWidget w = go.GetComponent<UIWidget>();
		if (w == null) return;
		if (!mInit)
		{
			mInit = true;
			mDefaultColor = w.color;
		}
		Color c = shouldBeEnabled ? mDefaultColor : disabledColor;
		if (immediate) w.color = c;
		else TweenColor.Begin(go, duration, c);
	}
}

/// <summary>Swaps its sprite for the normal, pressed and disabled states; enabled follows its collider.</summary>
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string pressedSprite;
	public string disabledSprite;

	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return c != null && c.enabled; }
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			SetSprite(value ? normalSprite : disabledSprite);
		}
	}

	void OnPress(bool pressed) { if (isEnabled) SetSprite(pressed ? pressedSprite : normalSprite); }

	void SetSprite(string sprite)
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
		if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
	}
}

/// <summary>Keyboard and controller navigation between buttons; nothing to do headless.</summary>
public class UIButtonKeys : MonoBehaviour
{
}

/// <summary>Moves its target by an offset while pressed.</summary>
public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = Vector3.zero;
	public float duration = 0.2f;

	bool mStarted;
	Vector3 mPos;

	void Start()
	{
		if (tweenTarget == null) tweenTarget = transform;
		mPos = tweenTarget.localPosition;
		mStarted = true;
	}

	void OnPress(bool isPressed)
	{
		if (enabled && mStarted) TweenPosition.Begin(tweenTarget.gameObject, duration, isPressed ? mPos + pressed : mPos).method = UITweener.Method.EaseInOut;
	}
}

/// <summary>Plays its clip when clicked.</summary>
public class UIButtonSound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
	public float pitch = 1f;

	void OnClick() { if (enabled) NGUITools.PlaySound(audioClip, volume, pitch); }
}

/// <summary>A checkbox; with a radioButtonRoot, checking it unchecks the others under that root.</summary>
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked;

	public bool isChecked { get { return mChecked; } set { Set(value); } }

	void Awake()
	{
		mChecked = startsChecked;
		if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f;
	}

	/// <summary>A click toggles, except that a checked radio button stays checked unless none may be.</summary>
	void OnClick()
	{
		if (enabled && (radioButtonRoot == null || !mChecked || optionCanBeNone)) Set(!mChecked);
	}

	void Set(bool state)
	{
		if (mChecked == state) return;
		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
			{
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
			}
		}
		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		if (onStateChange != null) onStateChange(state);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>A text field: keeps its text, shows it on its label and submits on a new line.</summary>
public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public int maxChars;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;

	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			UpdateLabel();
		}
	}

	/// <summary>Whether the field has the input focus (UICamera.selectedObject).</summary>
	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	/// <summary>Typed characters: a backspace deletes, a new line submits.</summary>
	void OnInput(string input)
	{
		if (!enabled) return;
		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1);
			}
			else if (c == '\n' || c == '\r')
			{
				UpdateLabel();
				if (onSubmit != null) onSubmit(mText);
				if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				{
					eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
				}
				selected = false;
				return;
			}
			else if (maxChars <= 0 || mText.Length < maxChars) mText += c;
		}
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null) label.text = mText;
	}
}

/// <summary>A slider keeping a value from 0 to 1; its foreground is scaled to match.</summary>
public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public Transform foreground;
	public Vector2 fullSize = Vector2.zero;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	[SerializeField] float rawValue = 1f;

	public float sliderValue { get { return rawValue; } set { Set(value, false); } }

	public void ForceUpdate() { Set(rawValue, true); }

	void Set(float input, bool force)
	{
		float val = Mathf.Clamp01(input);
		if (!force && val == rawValue) return;
		rawValue = val;
		if (foreground != null && fullSize.x > 0f) foreground.localScale = new Vector3(fullSize.x * val, fullSize.y, 1f);
		if (onValueChange != null) onValueChange(val);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
		}
	}
}
