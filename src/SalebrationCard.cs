/*
 * Shows a pile of identical cards as one stacked item. Initialize calls AddItem once per card.
 * Each call adds a visual through the base class, turns off details on the previous top visual,
 * writes the count onto the new top, and nudges the new visual up, back and slightly rotated. Only
 * the topmost visual ends up showing details and the counter. After the stack is built, the
 * collider is resized to cover the whole stack. It is enabled only when a double-click callback
 * was supplied, and DoubleClicked passes the stored definition to that callback.
 */
using UnityEngine;
using System;

/// <summary>
/// This item effectively 'slices and dices' a pile of Like cards into visuals that effectively represents a stack of cards in a single item
/// </summary>
public class SalebrationCard : DragDropItem
{
    [SerializeField]
    private BoxCollider Collider;

    private Action<CardDefinition> DoubleClickCallback;
    private CardDefinition m_definition;

    #region DragDropItem
    public override void AddItem(bool owned)
    {
        // Details are hidden on the current top only while Count is between 1 and m_MaxVisuals -
        // 1; at the cap the top visual is left alone.
        if (Count > 0 && Count < m_MaxVisuals)
        {
            ShowTopCardCardDetails(false);
        }

        base.AddItem(owned);

        // The count always goes onto the last visual in m_VisualList, so the shown number tracks
        // the top of the stack.
        UpdateCounter();

        // Apply a subtle shift up for all but the first one
        if (Count > 1 && Count <= m_MaxVisuals)
        {
            // The first card stays in place; only visuals up to m_MaxVisuals get the offset.
            ApplyMessyDeckTransform(m_VisualList.Count - 1);
        }
    }
    #endregion

    #region DragDropItem

    private void ApplyMessyDeckTransform(int index)
    {
        DragDropItemVisual visual = m_VisualList[index];
        if (null != visual)
        {
            // The offset grows with Count: the third card moves 0.03 up and 0.03 back, so later
            // cards sit higher.
            visual.transform.Translate((Vector3.up + Vector3.back) * 0.01f * Count);
            visual.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(-0.05f, 0.05f));
        }
    }
    

    private void ShowTopCardCardDetails(bool show)
    {
        if (m_VisualList.Count < 1) return;
        DragDropItemVisual visual = m_VisualList[m_VisualList.Count - 1];

        if (null != visual)
        {
            visual.ShowDetail(show);
        }
    }

    private void UpdateCounter()
    {
        if (m_VisualList.Count < 1) return;
        DragDropItemVisual visual = m_VisualList[m_VisualList.Count - 1];
        visual.Count = Count;
    }

    public void Initialize(CardDefinition def, int count, Action<CardDefinition> doubleClickCallback = null)
    {
        base.Initialize(def, count);
        m_definition = def;   
        DoubleClickCallback = doubleClickCallback;
        // The collider only serves double clicks here, so it is enabled only when a callback
        // exists for DoubleClicked to call.
        Collider.enabled = (DoubleClickCallback != null);

        for (int i = 0; i < count; i++)
        {
            AddItem(true);
        }

        // This runs after the loop so the final top visual shows details that AddItem turned off
        // on earlier ones.
        ShowTopCardCardDetails(true);

        UpdateCounter();
        // The bounds are measured after all visuals and offsets are in place, so the collider
        // covers the whole shifted stack.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
        Collider.center = bounds.center;
        Collider.size = bounds.size;
    }

    #endregion

    public void DoubleClicked()
    {
        if (DoubleClickCallback != null)
        {
            DoubleClickCallback(m_definition);
        }
    }
}
