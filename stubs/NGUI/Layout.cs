// Stand-in for the NGUI UI library: grid and table layout, the draggable (scrolling) panel, its
// contents handle, and centring on a child.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays out its active children in cells, maxPerLine to a line (0: one line).</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;
	public bool sorted;
	public bool hideInactive = true;

	void Start() { Reposition(); }

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> list = NGUITools.ActiveChildren(transform, hideInactive, sorted);
		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>Lays out its active children by their widget bounds, in rows of `columns` (0: one row).</summary>
public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	public int columns;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	List<Transform> mChildren = new List<Transform>();

	/// <summary>The children laid out by the last Reposition.</summary>
	public List<Transform> children { get { return mChildren; } }

	void Start() { Reposition(); }

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		mChildren = NGUITools.ActiveChildren(transform, hideInactive, sorted);
		int n = mChildren.Count;
		int cols = columns > 0 ? columns : Mathf.Max(1, n);
		Bounds[] b = new Bounds[n];
		float[] colWidth = new float[cols];
		for (int i = 0; i < n; ++i)
		{
			Vector3 s = mChildren[i].localScale;
			b[i] = NGUIMath.CalculateRelativeWidgetBounds(mChildren[i]);
			b[i].SetMinMax(Vector3.Scale(b[i].min, s), Vector3.Scale(b[i].max, s));
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b[i].size.x);
		}
		float x = 0f;
		float y = 0f;
		float rowHeight = 0f;
		for (int i = 0; i < n; ++i)
		{
			int c = i % cols;
			if (c == 0 && i > 0)
			{
				y += rowHeight + padding.y * 2f;
				x = 0f;
				rowHeight = 0f;
			}
			Vector3 pos = mChildren[i].localPosition;
			pos.x = x + padding.x - b[i].min.x;
			pos.y = direction == Direction.Down ? -(y + padding.y) - b[i].max.y : y + padding.y - b[i].min.y;
			mChildren[i].localPosition = pos;
			x += colWidth[c] + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, b[i].size.y);
		}
	}
}

/// <summary>
/// Scrolls its contents inside its UIPanel's clip: moving the panel's transform and shifting the
/// clip back by the same amount. Keeps the drag momentum and springs back within bounds.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public bool restrictWithinPanel = true;
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public float scrollWheelFactor;
	public Vector2 relativePositionOnReset = Vector2.zero;
	public OnDragFinished onDragFinished;

	bool mPressed;
	Vector3 mMomentum;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool isPressed { get { return mPressed; } }
	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }
	/// <summary>Bounds of the contents in the panel's space.</summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }
	public bool shouldMoveVertically { get { return panel != null && bounds.size.y > panel.clipRange.w; } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			p.clipRange = cr;
		}
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public void Press(bool pressed)
	{
		if (!enabled) return;
		mPressed = pressed;
		if (pressed)
		{
			mMomentum = Vector3.zero;
			DisableSpring();
			return;
		}
		if (restrictWithinPanel && RestrictWithinBounds(false)) mMomentum = Vector3.zero;
		if (onDragFinished != null) onDragFinished();
	}

	/// <summary>Moves by the current touch's delta along the scaled axes.</summary>
	public void Drag()
	{
		if (!enabled || !mPressed || UICamera.currentTouch == null) return;
		mMomentum = Vector3.Scale(UICamera.currentTouch.delta, scale);
		MoveRelative(mMomentum);
	}

	public void Scroll(float delta)
	{
		if (!enabled || scrollWheelFactor == 0f) return;
		DisableSpring();
		mMomentum += scale * (delta * scrollWheelFactor);
	}

	/// <summary>Moves the contents back inside the clip, at once or with a spring; false when already inside.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null || (p.clipRange.z <= 0f && p.clipRange.w <= 0f)) return false;
		Bounds b = bounds;
		Vector4 cr = p.clipRange;
		Vector3 c = new Vector3(
			scale.x == 0f ? 0f : Constrain(b.min.x, b.max.x, cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f, true),
			scale.y == 0f ? 0f : Constrain(b.min.y, b.max.y, cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f, false), 0f);
		if (c.sqrMagnitude < 0.001f) return false;
		if (instant) MoveRelative(c);
		else SpringPanel.Begin(gameObject, transform.localPosition + c, 13f);
		return true;
	}

	/// <summary>Offset keeping [min, max] over the clip [low, high]; contents smaller than the clip keep to its start (left or top).</summary>
	static float Constrain(float min, float max, float low, float high, bool alignLow)
	{
		if (max - min < high - low) return alignLow ? low - min : high - max;
		if (min > low) return low - min;
		if (max < high) return high - max;
		return 0f;
	}

	/// <summary>Scrolls so the clip shows the contents at the relative amount (0 = left/top, 1 = right/bottom).</summary>
	public void SetDragAmount(float x, float y)
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 cr = p.clipRange;
		float cx = Mathf.Lerp(b.min.x + cr.z * 0.5f, b.max.x - cr.z * 0.5f, x);
		float cy = Mathf.Lerp(b.max.y - cr.w * 0.5f, b.min.y + cr.w * 0.5f, y);
		MoveRelative(new Vector3(scale.x != 0f ? cr.x - cx : 0f, scale.y != 0f ? cr.y - cy : 0f, 0f));
	}

	public void ResetPosition()
	{
		mMomentum = Vector3.zero;
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y);
	}

	/// <summary>There are no scroll bars to update headless.</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
	}

	void LateUpdate()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (mPressed || mMomentum.sqrMagnitude < 0.0001f || (sp != null && sp.enabled)) return;
		MoveRelative(mMomentum);
		mMomentum *= Mathf.Exp(-9f * Time.deltaTime);
		if (mMomentum.sqrMagnitude < 0.0001f)
		{
			mMomentum = Vector3.zero;
			if (restrictWithinPanel) RestrictWithinBounds(false);
		}
	}
}

/// <summary>Hands presses, drags and scrolls on its object to the draggable panel.</summary>
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void Start()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	void OnPress(bool pressed) { if (enabled && draggablePanel != null) draggablePanel.Press(pressed); }
	void OnDrag(Vector2 delta) { if (enabled && draggablePanel != null) draggablePanel.Drag(); }
	void OnScroll(float delta) { if (enabled && draggablePanel != null) draggablePanel.Scroll(delta); }
}

/// <summary>Springs the draggable panel above so that the child nearest the clip centre sits in it.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	GameObject mCenteredObject;
	UIDraggablePanel mDrag;

	public GameObject centeredObject { get { return mCenteredObject; } }

	protected void OnEnable()
	{
		mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (mDrag != null) mDrag.onDragFinished = Recenter;
	}

	public void Recenter()
	{
		if (mDrag == null) mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (mDrag == null || mDrag.panel == null) return;
		Transform dt = mDrag.transform;
		Vector4 cr = mDrag.panel.clipRange;
		Vector3 center = dt.TransformPoint(new Vector3(cr.x, cr.y, 0f));
		float best = float.MaxValue;
		Transform closest = null;
		foreach (Transform t in transform)
		{
			float d = (t.position - center).sqrMagnitude;
			if (t.gameObject.activeInHierarchy && d < best)
			{
				best = d;
				closest = t;
			}
		}
		if (closest == null) return;
		mCenteredObject = closest.gameObject;
		Vector3 offset = dt.InverseTransformPoint(closest.position) - new Vector3(cr.x, cr.y, 0f);
		offset = Vector3.Scale(offset, new Vector3(mDrag.scale.x != 0f ? 1f : 0f, mDrag.scale.y != 0f ? 1f : 0f, 0f));
		SpringPanel.Begin(mDrag.gameObject, dt.localPosition - offset, springStrength);
	}
}
