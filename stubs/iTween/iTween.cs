// Stand-in for iTween (the tweening library): MoveTo/MoveBy/RotateTo/RotateAdd driven by a component on
// the target that interpolates on the engine's frame loop (Update, Time.deltaTime), with the Hashtable
// arguments the game passes (time, speed, delay, easetype, islocal, position, path, movetopath,
// orienttopath, looktime, lookahead, rotation, amount, x/y/z, name, onupdate/oncomplete with target and
// params), Hash, Stop and StopByName.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInExpo,
		easeOutExpo,
		easeOutSine,
		easeInOutSine,
		easeInOutCirc,
		easeOutBounce,
		easeOutBack,
		easeOutElastic
	}

	Hashtable m_Args;
	string m_Type, m_Method, m_Name;
	EaseType m_Ease;
	bool m_Local, m_Running, m_Disposed;
	float m_Time, m_Delay, m_Elapsed, m_LookTime, m_LookAhead;
	Vector3 m_From, m_To, m_Applied;
	Vector3[] m_Path;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(args.Length / 2);
		// An odd count drops the last key and still returns a table; iTween logs an error for an
		// odd argument count and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "by");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "to");
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "add");
	}

	/// <summary>Stops the tweens whose type and method ("move", "rotateto"...) start with the given type.</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (var tween in target.GetComponents<iTween>())
		{
			if ((tween.m_Type + tween.m_Method).StartsWith(type, StringComparison.OrdinalIgnoreCase))
			{
				tween.Dispose();
			}
		}
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (var tween in target.GetComponents<iTween>())
		{
			if (tween.m_Name == name)
			{
				tween.Dispose();
			}
		}
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		var tween = target.AddComponent<iTween>();
		tween.m_Args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		tween.m_Type = type;
		tween.m_Method = method;
		tween.m_Name = tween.m_Args["name"] as string;
		tween.m_Time = tween.Float("time", 1f);
		tween.m_Delay = tween.Float("delay", 0f);
		tween.m_Local = tween.m_Args["islocal"] is bool local && local;
		object ease = tween.m_Args["easetype"];
		// The enum holds only some of iTween's ease types, so a string naming another one, such as
		// easeInOutQuad, makes Enum.Parse throw an ArgumentException here, while iTween accepts
		// it.
		tween.m_Ease = ease is string easeName ? (EaseType)Enum.Parse(typeof(EaseType), easeName, true) : ease is EaseType easeType ? easeType : EaseType.easeOutExpo;
	}

	float Float(string key, float fallback)
	{
		return m_Args.Contains(key) ? Convert.ToSingle(m_Args[key]) : fallback;
	}

	static Vector3 Point(object value)
	{
		return value is Transform t ? t.position : (Vector3)value;
	}

	Vector3 Axes(Vector3 value)
	{
		return new Vector3(Float("x", value.x), Float("y", value.y), Float("z", value.z));
	}

	void Dispose()
	{
		m_Disposed = true;
		Destroy(this);
	}

	void Update()
	{
		if (m_Disposed)
		{
			return;
		}
		if (!m_Running)
		{
			m_Delay -= Time.deltaTime;
			if (m_Delay > 0f)
			{
				return;
			}
			Begin();
		}
		m_Elapsed += Time.deltaTime;
		float percentage = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		Apply(Ease(m_Ease, percentage), percentage);
		Callback("onupdate");
		if (percentage >= 1f && !m_Disposed)
		{
			Callback("oncomplete");
			Dispose();
		}
	}

	/// <summary>Takes the start values when the delay has run out; a newer tween of the same kind replaces a running one.</summary>
	void Begin()
	{
		m_Running = true;
		foreach (var other in GetComponents<iTween>())
		{
			if (other != this && other.m_Running && !other.m_Disposed && other.m_Type == m_Type && other.m_Method == m_Method)
			{
				other.Dispose();
			}
		}
		Transform t = transform;
		if (m_Method == "by" || m_Method == "add")
		{
			m_To = m_Args.Contains("amount") ? (Vector3)m_Args["amount"] : Axes(Vector3.zero);
		}
		else if (m_Type == "rotate")
		{
			m_From = m_Local ? t.localEulerAngles : t.eulerAngles;
			object rotation = m_Args["rotation"];
			m_To = Axes(rotation is Transform rt ? rt.eulerAngles : rotation is Vector3 r ? r : m_From);
			for (int i = 0; i < 3; i++)
			{
				m_To[i] = m_From[i] + Mathf.DeltaAngle(m_From[i], m_To[i]);
			}
		}
		else
		{
			m_From = m_Local ? t.localPosition : t.position;
			if (m_Args["path"] is IList path)
			{
				var points = new List<Vector3>();
				if (!(m_Args["movetopath"] is bool toPath) || toPath)
				{
					points.Add(m_From);
				}
				foreach (object point in path)
				{
					points.Add(Point(point));
				}
				points.Insert(0, points[0] + (points[0] - points[1]));
				points.Add(points[points.Count - 1] + (points[points.Count - 1] - points[points.Count - 2]));
				m_Path = points.ToArray();
				m_To = points[points.Count - 2];
				m_LookTime = Float("looktime", 0f);
				m_LookAhead = Float("lookahead", 0.05f);
			}
			else
			{
				m_To = Axes(m_Args.Contains("position") ? Point(m_Args["position"]) : m_From);
			}
		}
		if (m_Args.Contains("speed"))
		{
			m_Time = Vector3.Distance(m_From, m_To) / Float("speed", 1f);
		}
	}

	void Apply(float eased, float percentage)
	{
		Transform t = transform;
		if (m_Method == "by" || m_Method == "add")
		{
			Vector3 value = m_To * eased;
			Vector3 delta = value - m_Applied;
			m_Applied = value;
			if (m_Type == "move")
			{
				t.position += t.rotation * delta;
			}
			else
			{
				t.localRotation = t.localRotation * Quaternion.Euler(delta);
			}
		}
		else if (m_Type == "rotate")
		{
			Vector3 euler = m_From + (m_To - m_From) * eased;
			if (m_Local)
			{
				t.localEulerAngles = euler;
			}
			else
			{
				t.eulerAngles = euler;
			}
		}
		else
		{
			Vector3 position = m_Path != null ? Interp(m_Path, eased) : m_From + (m_To - m_From) * eased;
			if (m_Local)
			{
				t.localPosition = position;
			}
			else
			{
				t.position = position;
			}
			if (m_Path != null && m_Args["orienttopath"] is bool orient && orient)
			{
				Vector3 direction = Interp(m_Path, Mathf.Min(1f, eased + m_LookAhead)) - position;
				if (direction.sqrMagnitude > 0f)
				{
					Quaternion look = Quaternion.LookRotation(direction, Vector3.up);
					t.rotation = m_LookTime > 0f ? Quaternion.Slerp(t.rotation, look, Time.deltaTime * 20f / m_LookTime) : look;
				}
			}
		}
	}

	/// <summary>Catmull-Rom spline through the control points (the first and last only shape the ends).</summary>
	static Vector3 Interp(Vector3[] pts, float t)
	{
		int sections = pts.Length - 3;
		int current = Mathf.Clamp(Mathf.FloorToInt(t * sections), 0, sections - 1);
		float u = t * sections - current;
		Vector3 a = pts[current], b = pts[current + 1], c = pts[current + 2], d = pts[current + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	void Callback(string key)
	{
		if (m_Args[key] is string method)
		{
			var target = m_Args[key + "target"] as GameObject ?? gameObject;
			target.SendMessage(method, m_Args[key + "params"], SendMessageOptions.DontRequireReceiver);
		}
	}

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return t * (2f - t);
			case EaseType.easeInExpo:
				return Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo:
				return 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutSine:
				return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine:
				return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			case EaseType.easeInOutCirc:
				t *= 2f;
				if (t < 1f)
				{
					return -0.5f * (Mathf.Sqrt(1f - t * t) - 1f);
				}
				t -= 2f;
				return 0.5f * (Mathf.Sqrt(1f - t * t) + 1f);
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f)
				{
					return 7.5625f * t * t;
				}
				if (t < 2f / 2.75f)
				{
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f)
				{
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			case EaseType.easeOutBack:
				t -= 1f;
				return t * t * (2.70158f * t + 1.70158f) + 1f;
			case EaseType.easeOutElastic:
				return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
			default:
				return t;
		}
	}
}
