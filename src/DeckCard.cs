/*
 * Draws a stack of card visuals for one deck slot. Each visual added past the first is offset and
 * slightly rotated so the pile looks messy, and only the top visual shows details and the total
 * count. A cached TweenRotation is switched on while dragging and off when dragging ends.
 */
using UnityEngine;

class DeckCard : DragDropItem
{
    /// <summary>
    /// Hides the current top card's details before adding, so only the new top shows them. Capped
    /// stacks at m_MaxVisuals or more are left alone.
    /// </summary>
    public override void AddItem(bool owned)
    {
        if ((Count > 0) && (Count < m_MaxVisuals))
        {
            ShowTopCardCardDetails(false);
        }

        base.AddItem(owned);
        UpdateCounter();

        // Assumes the base add appended the new visual last. Example: the third card moves 0.03
        // along up plus back and gets a random twist of up to ±0.05 about forward.
        if ((Count > 1) && (Count <= m_MaxVisuals))
        {
            ApplyMessyDeckTransform(m_VisualList.Count - 1);
        }
    }

    /// <summary>
    /// After removal, the new top visual takes the updated count and shows its details again.
    /// </summary>
    public override void RemoveItem()
    {
        base.RemoveItem();
        UpdateCounter();

        if (Count > 0)
        {
            ShowTopCardCardDetails(true);
        }
    }

    public void Awake()
    {
        m_Rotator = gameObject.GetComponent<TweenRotation>();
    }

    public void OnDragBegin()
    {
        if (null != m_Rotator)
        {
            m_Rotator.enabled = true;
        }
    }

    public void OnDragEnd()
    {
        if (null != m_Rotator)
        {
            m_Rotator.enabled = false;
        }
    }
    private void ApplyMessyDeckTransform(int index)
    {
        DragDropItemVisual visual = m_VisualList[index];
        if (null != visual)
        {
            const float OFFSET_COEFF = 0.01f;
            const float ROT_COEFF = 0.05f;

            visual.transform.Translate((Vector3.up + Vector3.back) * OFFSET_COEFF * Count);
            visual.transform.Rotate(Vector3.forward, Random.Range(-ROT_COEFF, ROT_COEFF));
        }
    }

    private void ShowTopCardCardDetails(bool show)
    {
        if (m_VisualList.Count >= 1)
        {
            DragDropItemVisual visual = m_VisualList[m_VisualList.Count - 1];
            if (null != visual)
            {
                visual.ShowDetail(show);
            }
        }
    }

    /// <summary>
    /// Writes the whole stack count onto the top visual only.
    /// </summary>
    private void UpdateCounter()
    {
        if (m_VisualList.Count >= 1)
        {
            DragDropItemVisual visual = m_VisualList[m_VisualList.Count - 1];
            visual.Count = Count;
        }
    }

    private TweenRotation m_Rotator;
}
