/*
 * Stacks Children vertically on x = 0, each below the previous by both items' half-heights plus
 * Padding.y, optionally staggering alternate items. A Reposition before Start sets repositionNow,
 * so LateUpdate lays out afterwards. After layout it refreshes the draggable panel's scrollbars
 * and calls onReposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICenteredColumn : MonoBehaviour
{
    public enum Direction
    {
        Down,
        Up,
    }

    public delegate void OnReposition();

    public Vector2 Padding = Vector2.zero;
    public bool repositionNow = false;
    public OnReposition onReposition;

    [SerializeField]
    private bool doStaggeredOffsets = false;

    private bool m_Started = false;
    private UIDraggablePanel m_Drag;
    private List<Transform> m_Children = new List<Transform>();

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
        m_Drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        Reposition();
    }

    void RepositionVariableSize(List<Transform> children)
    {
        // Calculate bounds for each child
        Bounds[] bounds = new Bounds[Children.Count];
        for (int i = 0; i < Children.Count; i++)
        {
            // Bounds are relative to each child itself, so only their extents set the spacing.
            bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(Children[i]);
        }

        float y = 0f;

        for (int i = 0; i < Children.Count; i++)
        {
            // Position the item
            Vector3 pos = Vector3.zero;

            if (i == 0)
            {
                pos.x = 0f;
                pos.y = y;
            }
            else
            {
                Bounds prevBounds = bounds[i - 1];
                Bounds currBounds = bounds[i];

                // A 40-high item followed by a 60-high one with padding 10 moves y down by 20 + 30
                // + 10 = 60.
                y -= (prevBounds.extents.y + currBounds.extents.y) + Padding.y;

                // Even indices shift right and odd ones left by 0.16 of the item's max x, ±16 for
                // a max x of 100; the first item is never shifted.
                pos.x = 0f + (doStaggeredOffsets ? (i % 2 == 0 ? .16f : -.16f) * bounds[i].max.x : 0f);
                pos.y = y;
            }

            Children[i].localPosition = pos;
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
