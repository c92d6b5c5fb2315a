// Stand-in for the NGUI UI library: NGUITools, NGUIMath, BetterList and ByteReader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	static float mSoundVolume = 1f;

	public static float soundVolume { get { return mSoundVolume; } set { mSoundVolume = value; } }

	/// <summary>Plays the clip once through an audio source on the listener, scaled by soundVolume.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		volume *= mSoundVolume;
		if (clip == null || volume <= 0.01f) return null;
		AudioListener listener = UnityEngine.Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		if (listener == null) return null;
		AudioSource source = listener.GetComponent<AudioSource>();
		if (source == null) source = listener.gameObject.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}

	/// <summary>Random integer from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		return min == max ? min : UnityEngine.Random.Range(min, max + 1);
	}

	/// <summary>The first camera whose culling mask includes the layer.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera cam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			if ((cam.cullingMask & (1 << layer)) != 0) return cam;
		}
		return null;
	}

	/// <summary>A new empty object under the parent, on its layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// <summary>An instance of the prefab under the parent, on its layer, with a reset local transform.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>Takes an object out of its parent at once and destroys it at the end of the frame.</summary>
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}

	/// <summary>Widgets find their panel when drawn; nothing is drawn here.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	/// <summary>The children that grids and tables lay out: the active ones (or all), by name when sorted.</summary>
	public static List<Transform> ActiveChildren(Transform parent, bool activeOnly, bool sorted)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in parent)
		{
			if (!activeOnly || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}

public static class NGUIMath
{
	/// <summary>Bounds of the widgets under the transform, in its own space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	/// <summary>Bounds of the widgets under child, in root's space; empty at the origin when there are none.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		Matrix4x4 toLocal = root.worldToLocalMatrix;
		bool first = true;
		Bounds b = new Bounds();
		foreach (UIWidget w in widgets)
		{
			foreach (Vector3 corner in CalculateWidgetCorners(w))
			{
				Vector3 v = toLocal.MultiplyPoint3x4(corner);
				if (first) b = new Bounds(v, Vector3.zero);
				else b.Encapsulate(v);
				first = false;
			}
		}
		return b;
	}

	/// <summary>World corners of the widget: bottom-left, top-left, top-right, bottom-right.</summary>
	public static Vector3[] CalculateWidgetCorners(UIWidget w)
	{
		Vector2 size = w.relativeSize;
		Vector2 offset = w.pivotOffset;
		float x0 = offset.x * size.x;
		float y0 = (offset.y - 1f) * size.y;
		float x1 = x0 + size.x;
		float y1 = y0 + size.y;
		Transform t = w.cachedTransform;
		return new Vector3[]
		{
			t.TransformPoint(new Vector3(x0, y0, 0f)),
			t.TransformPoint(new Vector3(x0, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y0, 0f)),
		};
	}
}

/// <summary>A growable list keeping its items in a buffer of which `size` are used.</summary>
public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer = new T[0];
	public int size;

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

/// <summary>Reads UTF-8 text line by line; ReadDictionary takes `key = value` lines.</summary>
public class ByteReader
{
	string[] mLines;

	public ByteReader(byte[] bytes)
	{
		string text = bytes != null ? Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF') : "";
		mLines = text.Replace("\r\n", "\n").Split('\n');
	}

	public ByteReader(TextAsset asset) : this(asset.bytes)
	{
	}

	/// <summary>Keys and values trimmed; blank lines, lines without '=' and `//` comments are skipped; `\n` in a value is a new line.</summary>
	public Dictionary<string, string> ReadDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		foreach (string line in mLines)
		{
			if (line.TrimStart().StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			if (key.Length > 0) dict[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return dict;
	}
}
