/*
 * Holds a stack of one card definition. m_Count counts the cards, but at most m_MaxVisuals card
 * visuals are built, so a large stack shows a capped pile. Decks use one instance as their
 * displayed stack and another as the stack being dragged.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragDropItem : MonoBehaviour
{
    [HideInInspector]
    public CardDefinition m_Definition;
    public AudioClip PickupItemClip;
    public AudioClip DropItemClip;
    public AudioClip ErrorClip;

    protected int m_Count = 0;
    public float Volume = 1.0f;
    public float Pitch = 1.0f;
    [SerializeField]
    private float m_scale = 0.12f;

    protected List<DragDropItemVisual> m_VisualList = new List<DragDropItemVisual>();
    protected int m_MaxVisuals = 10;

    public int m_EventID = -1;
    
    public string ItemId { get { return (m_Definition != null) ? m_Definition.ItemId : "Empty"; } }
    public int Count { get { return m_Count; } }
    public System.Collections.ObjectModel.ReadOnlyCollection<DragDropItemVisual> Visuals { get { return m_VisualList.AsReadOnly(); } }

    public void Initialize(CardDefinition definition, int maxVisuals)
    {
        m_MaxVisuals = maxVisuals;

        if (null != definition)
        {
            m_Definition = definition;
        }
    }

    public virtual void AddItem(bool owned)
    {
        // Visuals stop at the cap but the count keeps rising: with a cap of 10, adding 12 cards
        // leaves 10 visuals and a Count of 12.
        if (Count < m_MaxVisuals)
        {
            var card = m_Definition.Card.GetComponent<Card>();
            DragDropItemVisual visual = card.CreateVisual(gameObject, m_scale, true, owned);
            NGUITools.MarkParentAsChanged (visual.gameObject);

            m_VisualList.Add(visual);
        }

        ++m_Count;    
    }

    public virtual void RemoveItem()
    {
        // A visual is removed only once Count is within the cap. Removing from 12 takes two calls
        // before the first visual goes, which keeps the number of visuals equal to the smaller of
        // Count and the cap.
        if ((Count <= m_MaxVisuals) && (m_VisualList.Count > 0))
        {
            DragDropItemVisual visual = m_VisualList[m_VisualList.Count - 1];
            if ((null != visual) && (null != visual.gameObject))
            {
                DestroyObject(visual.gameObject);
            }

            m_VisualList.RemoveAt(m_VisualList.Count - 1);
        }

        --m_Count;
    }
}
