/*
 * Lays out Children in a row or grid and, while the draggable panel moves, fakes a curved
 * carousel. Each item's first child is pushed sideways and shrunk by its on-screen distance from
 * the centre. Start caches the panel, drag panel and camera, records the screen centre and scaling
 * distance, then lays out. A Reposition before Start sets repositionNow, so LateUpdate does the
 * layout later. Every item must have its own first child, which is the part that is moved and
 * scaled.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICarousel : UICenterOnChild
{
    public enum Direction
    {
        Down,
        Up,
    }

    public delegate void OnReposition();

    public UnityEngine.Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public int columns = 0;
    public Direction direction = Direction.Down;
    public bool repositionNow = false;
    public bool keepWithinPanel = false;
    public float maxScaleDistance = 0.5f;
    public float minScale = 0.5f;
    public float maxScale = 1f;
    public float OffsetCurveCoefficient = 0.35f;
    public float ItemWidth = 300f;
    public OnReposition onReposition;

    private Camera m_Camera;
    private UIPanel m_Panel;
    private UIDraggablePanel m_Drag;
    private bool m_Started = false;
    private float[] m_ItemXs;
    private float m_CenterX = -1f;
    private float m_MaxScaleDistanceInPixels = -1f;
    private List<Transform> m_Children = new List<Transform>();
    private float m_CarouselHalfWidth = -1f;
    private Vector3 m_lastDragPosition;
    /// <summary>
    /// Bound on the normalized offset from centre used in Update before the curve is applied.
    /// </summary>
    private float m_OffsetRange = 1.35f;

    public List<Transform> Children
    {
        get
        {
            return m_Children;
        }
        set
        {
            m_Children = value;
        }
    }

    public void Start()
    {
        m_Started = true;

        m_Panel = NGUITools.FindInParents<UIPanel>(gameObject);
        m_Drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        m_Camera = NGUITools.FindCameraForLayer(gameObject.layer);

        int ScreenPixelWidth = UI.GetScreenWidth();
        m_CenterX = ScreenPixelWidth / 2.0f;
        // A fraction of screen width; 0.5 at 1024 px gives 512 px at which items reach minimum
        // scale.
        m_MaxScaleDistanceInPixels = maxScaleDistance * ScreenPixelWidth;
        // Integer division, so a 1025 px width gives 512.
        m_CarouselHalfWidth = ScreenPixelWidth / 2;
        Reposition();
    }

    private void UpdateScale(Transform item)
    {
        Transform CenterableBoundsChild = (null != item) ? item.GetChild(0) : null;
        if (null != CenterableBoundsChild)
        {
            int ScreenPixelWidth = UI.GetScreenWidth();
            Vector3 cameraRelativePoint = m_Camera.WorldToScreenPoint(item.TransformPoint(Vector3.zero));
            // Converts the camera's pixel x into the UI screen width used by m_CenterX.
            float itemPixelX = cameraRelativePoint.x / Screen.width * ScreenPixelWidth;
            float screenSpaceOffsetFromCenter = Mathf.Abs(m_CenterX - itemPixelX);
            float percentOffScreen = screenSpaceOffsetFromCenter / m_MaxScaleDistanceInPixels;
            // Lerp clamps its fraction to 0..1. With a 512 px distance, an item at centre gets 1,
            // one 256 px away gets 0.75, and one 512 px or more away gets 0.5.
            float scale = Mathf.Lerp(maxScale, minScale, percentOffScreen);
            Vector3 targetScale = new Vector3(scale, scale, 1f);
            // Depth follows scale: -60 at full size and -30 at half size.
            CenterableBoundsChild.localPosition = new Vector3(CenterableBoundsChild.localPosition.x, CenterableBoundsChild.localPosition.y, -60f*targetScale.x);
            CenterableBoundsChild.localScale = targetScale;
        }
    }

    public void Update()
    {
        // The panel counts as moving if it has momentum or moved more than 0.01 since last frame.
        // The last position is recorded every frame either way.
        bool isMoving = (null != m_Drag) && m_Drag.currentMomentum.magnitude > 0.0001f;
        if (m_Drag != null)
        {
            if (!isMoving)
            {
                Vector3 dragDelta = m_Drag.transform.position - m_lastDragPosition;
                if (dragDelta.magnitude > 0.01f)
                {
                    isMoving = true;
                }
            }
            m_lastDragPosition = m_Drag.transform.position;
        }

        // Offsets and scales are recomputed only while moving; at rest items keep their last
        // values.
        if (m_Camera == null || m_Drag == null || !isMoving)
        {
            return;
        }

        int ScreenPixelWidth = UI.GetScreenWidth();

        foreach (Transform item in gameObject.transform)
        {
            Transform CenterableBoundsChild = item.GetChild(0);
            Vector3 cameraRelativePoint = m_Camera.WorldToScreenPoint(item.TransformPoint(Vector3.zero));
            float itemPixelX = cameraRelativePoint.x / Screen.width * ScreenPixelWidth;

            // The y of the first child is reset to 1 each time.
            Vector3 targetPosition = new Vector3(1f, 1f, CenterableBoundsChild.localPosition.z);
            // At width 1024 (half 512, centre 512), an item at pixel 256 gives 0.5 and one at 1024
            // gives -1.
            targetPosition.x = (m_CenterX - itemPixelX) / m_CarouselHalfWidth;
            targetPosition.x = Mathf.Clamp(targetPosition.x, -m_OffsetRange, m_OffsetRange);
            // Squares the value but keeps its sign. With coefficient 0.35 and width 300, 0.5
            // becomes 26.25 (toward the centre) and -1 becomes -105; the 1.35 bound caps the push
            // near 191.
            targetPosition.x = OffsetCurveCoefficient * ItemWidth * targetPosition.x * targetPosition.x * Mathf.Sign(targetPosition.x);
            targetPosition.x = Mathf.Clamp(targetPosition.x, -ScreenPixelWidth, ScreenPixelWidth);

            CenterableBoundsChild.localPosition = targetPosition;
            UpdateScale(item);
        }
    }

    void RepositionVariableSize(List<Transform> children)
    {
        float x = 0f;
        float y = 0f;

        // With columns at 0 all items share one row. Otherwise the first index counts rows (Count
        // / columns + 1) and the second counts columns.
        int cols = columns > 0 ? children.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : children.Count;

        Bounds[,] itemBounds = new Bounds[cols, rows];
        // Row and column boxes start as zero-size boxes at the origin, so Encapsulate always keeps
        // the origin inside them.
        Bounds[] columnBounds = new Bounds[rows];
        Bounds[] rowBounds = new Bounds[cols];

        int currentCol = 0, currentRow = 0;

        for (int index = 0, listCount = children.Count; index < listCount; ++index)
        {
            Transform child = children[index];
            Bounds bounds = UIUtils.CalculateRelativeIncludedWidgetBounds(child);
            Vector3 scale = child.localScale;
            // Bounds are scaled by the child's local scale, so a child at scale 0.5 counts at half
            // size.
            bounds.min = Vector3.Scale(bounds.min, scale);
            bounds.max = Vector3.Scale(bounds.max, scale);

            itemBounds[currentRow, currentCol] = bounds;
            columnBounds[currentCol].Encapsulate(bounds);
            rowBounds[currentRow].Encapsulate(bounds);

            if (++currentCol >= columns && columns > 0)
            {
                currentCol = 0;
                currentRow++;
            }
        }

        currentCol = 0;
        currentRow = 0;

        for (int index = 0, listCount = children.Count; index < listCount; ++index)
        {
            Transform child = children[index];
            Bounds itemBounds0 = itemBounds[currentRow, currentCol];

            Bounds columnBounds0 = columnBounds[currentCol];
            Bounds rowBounds0 = rowBounds[currentRow];

            Vector3 itemPosition = child.localPosition;

            // Puts the item's left edge at x, then offsets by its min relative to the column's min
            // plus padding.
            itemPosition.x = x + itemBounds0.extents.x - itemBounds0.center.x;
            itemPosition.x += itemBounds0.min.x - columnBounds0.min.x + padding.x;

            if (direction == Direction.Down)
            {
                // Down places rows at negative y and Up at positive y.
                itemPosition.y = -y - itemBounds0.extents.y - itemBounds0.center.y;
                itemPosition.y += ((itemBounds0.max.y - itemBounds0.min.y - rowBounds0.max.y + rowBounds0.min.y) * 0.5f) - padding.y;
            }
            else
            {
                itemPosition.y = y + itemBounds0.extents.y - itemBounds0.center.y;
                itemPosition.y += ((itemBounds0.max.y - itemBounds0.min.y - rowBounds0.max.y + rowBounds0.min.y) * 0.5f) - padding.y;
            }

            // The next column starts after this column's width plus padding on both sides: 300
            // wide with padding 10 advances 320.
            x += columnBounds0.max.x - columnBounds0.min.x + padding.x * 2f;

            child.localPosition = itemPosition;

            if (++currentCol >= columns && columns > 0)
            {
                currentCol = 0;
                currentRow++;
                x = 0f;
                // On wrap, x returns to 0 and y advances by the row height plus twice the vertical
                // padding.
                y += rowBounds0.size.y + padding.y * 2f;
            }
        }
    }


    public void Reposition()
    {
        if (m_Started)
        {
            if (m_Children.Count > 0)
            {
                RepositionVariableSize(m_Children);
            }

            if (m_Drag != null)
            {
                m_Drag.UpdateScrollbars(true);
            }
            else if (m_Panel != null)
            {
            }
            // The callback runs after layout and scrollbar refresh.
            if (onReposition != null)
            {
                onReposition();
            }
        }
        else
        {
            repositionNow = true;
        }
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }
}
