/*
 * Holds a multi-slot card item's slot transforms and the card definition shown in each, and
 * forwards a double click on a slot to the callback set by Initialize. A slot with no definition,
 * or an item without a callback, ignores the click.
 */
using System;
using UnityEngine;

public class CardsInPlayMultipleCardItem : MonoBehaviour
{
    /// <summary>
    /// Filled at runtime; CardsInPlay replaces it with an array sized to the slot count.
    /// </summary>
    [HideInInspector]
    public CardDefinition[] SlotCardDefs = new CardDefinition[3];
    public Transform[] Slots = new Transform[3];

    Action<CardDefinition> m_onCardDoubleTap;

    public void Initialize(Action<CardDefinition> onCardDoubleTap)
    {
        m_onCardDoubleTap = onCardDoubleTap;
    }

    void OnCard1DoubleClick()
    {
        if (m_onCardDoubleTap != null && SlotCardDefs[0] != null)
        {
            m_onCardDoubleTap(SlotCardDefs[0]);
        }
    }

    void OnCard2DoubleClick()
    {
        if (m_onCardDoubleTap != null && SlotCardDefs[1] != null)
        {
            m_onCardDoubleTap(SlotCardDefs[1]);
        }
    }

    void OnCard3DoubleClick()
    {
        if (m_onCardDoubleTap != null && SlotCardDefs[2] != null)
        {
            m_onCardDoubleTap(SlotCardDefs[2]);
        }
    }
    void OnCard4DoubleClick()
    {
        if (m_onCardDoubleTap != null && SlotCardDefs[3] != null)
        {
            m_onCardDoubleTap(SlotCardDefs[3]);
        }
    }
}
