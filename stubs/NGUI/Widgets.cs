// Stand-in for the NGUI UI library: widgets (UIWidget, UILabel, UISprite, UITexture), atlases, fonts,
// panels, roots and anchors. Widgets keep their values; nothing is drawn. As in NGUI 2, a widget is a
// unit rectangle around its pivot, sized by its transform's localScale.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public Transform cachedTransform { get { return transform; } }
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>Offset of the rectangle from the pivot: x 0/-0.5/-1 for left/centre/right, y 0/0.5/1 for top/centre/bottom.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2(-0.5f * (p % 3), 0.5f * (p / 3));
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] string mText = "";
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public int lineWidth;
	public bool shrinkToFit;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	/// <summary>Text as shown: nothing is measured, so it is the text itself.</summary>
	public string processedText { get { return mText; } }

	/// <summary>Size in font units: half an em per character of the longest line, one per line.</summary>
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(Mathf.Max(1f, longest * 0.5f), lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	UIAtlas.Sprite sprite { get { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; } }

	/// <summary>Borders of the sliced sprite in pixels: left, bottom, right, top.</summary>
	public Vector4 border
	{
		get
		{
			UIAtlas.Sprite s = sprite;
			if (s == null) return Vector4.zero;
			return new Vector4(s.inner.xMin - s.outer.xMin, s.inner.yMin - s.outer.yMin, s.outer.xMax - s.inner.xMax, s.outer.yMax - s.inner.yMax);
		}
	}

	/// <summary>Inner rectangle of the sprite in texture coordinates.</summary>
	public Rect innerUV
	{
		get
		{
			UIAtlas.Sprite s = sprite;
			Texture tex = mAtlas != null ? mAtlas.texture : null;
			if (s == null || tex == null || tex.width == 0 || tex.height == 0) return new Rect(0f, 0f, 1f, 1f);
			return new Rect(s.inner.x / tex.width, 1f - s.inner.yMax / tex.height, s.inner.width / tex.width, s.inner.height / tex.height);
		}
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UIAtlas.Sprite s = sprite;
		if (s != null) transform.localScale = new Vector3(Mathf.Round(s.outer.width), Mathf.Round(s.outer.height), 1f);
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null) transform.localScale = new Vector3(mTexture.width, mTexture.height, 1f);
	}
}

/// <summary>A texture atlas: named sprite rectangles (in pixels) over one material.</summary>
public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] Material material;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] UIAtlas mReplacement;

	/// <summary>A reference atlas hands everything on to its replacement.</summary>
	public UIAtlas replacement { get { return mReplacement; } set { mReplacement = value == this ? null : value; } }
	public Material spriteMaterial { get { return mReplacement != null ? mReplacement.spriteMaterial : material; } set { material = value; } }
	public Texture texture { get { Material m = spriteMaterial; return m != null ? m.mainTexture : null; } }
	public List<Sprite> spriteList { get { return mReplacement != null ? mReplacement.spriteList : sprites; } }

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList) if (s.name == name) return s;
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	[SerializeField] UIFont mReplacement;

	public UIFont replacement { get { return mReplacement; } set { mReplacement = value == this ? null : value; } }
}

/// <summary>Groups widgets; keeps its clip rectangle (centre x, y, size z, w) and alpha.</summary>
public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	[SerializeField] float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public bool automatic = true;
	public int manualHeight = 720;

	protected void OnEnable() { list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	public static void Broadcast(string funcName, object param)
	{
		foreach (UIRoot root in list.ToArray())
		{
			if (root != null) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>Anchors its object to a side of the UI camera; it keeps its values only.</summary>
public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
	public Vector2 relativeOffset = Vector2.zero;
}
