/*
 * Fills a carousel with multi-slot card items, one slot per selected card of a deck config, then
 * sets the page pips and a localized yours or theirs label. Card visuals are created under the
 * slot transforms, and each item receives the double-tap callback and the definitions behind its
 * slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardsInPlay : MonoBehaviour
{
    const string YourCardsId = "T_CARD_YOURS";
    const string TheirCardsId = "T_CARD_THEIRS";
    
    [SerializeField]
    private CardsInPlayMultipleCardItem m_cardsInPlayTripleCardItemPrefab;
    [SerializeField]
    private Carousel m_carousel;
    [SerializeField]
    private UILabel m_cardsInPlayLabel;

    public IEnumerator InitializeAsync(bool isPlayerCards, DeckConfig deckConfig, bool showNumbers, Action<CardDefinition> onCardDoubleTap)
    {
        yield return StartCoroutine(m_carousel.DisposeAsync());
        // Cards per item equal the prefab's slot count.
        int pageSize = m_cardsInPlayTripleCardItemPrefab.Slots.Length;
        int cardIndex = 0;
        CardsInPlayMultipleCardItem triple = null;
        while (cardIndex < deckConfig.SelectedCards.Count)
        {
            if (triple == null)
            {
                triple = m_carousel.AddChild<CardsInPlayMultipleCardItem>(m_cardsInPlayTripleCardItemPrefab, false);
                triple.Initialize(onCardDoubleTap);
                triple.SlotCardDefs = new CardDefinition[pageSize];
            }
            // Example with 3 slots and 7 cards: cards 0-2, 3-5 and 6 go to three items, and the
            // last item has one filled slot.
            int index = cardIndex % pageSize;
            var cardConfig = deckConfig.SelectedCards[cardIndex];
            var cardDefinition = GameSession.Products.FindItemDefinition(cardConfig.Id) as CardDefinition;
            if(cardDefinition == null)
            {
                // A card id that does not resolve to a definition ends the coroutine here, before
                // repositioning, pips and label.
                yield break;
            }
            triple.SlotCardDefs[index] = cardDefinition;
            var card = cardDefinition.Card.GetComponent<Card>();
            var item = card.CreateVisual(triple.Slots[index].gameObject, 1.0f, showNumbers, true);
            item.Count = cardConfig.NumEquipped;
            if (index == pageSize-1)
            {
                // Clearing the item after its last slot makes the next card create a new item.
                triple = null;
            }
            cardIndex++;
        }
        m_carousel.Reposition();
        m_carousel.AddHorizontalBuffers(0.1f);
        // Ceiling division: 7 cards over 3 slots gives 3 pips.
        m_carousel.SetNumPips((deckConfig.SelectedCards.Count + pageSize - 1) / pageSize);
        m_cardsInPlayLabel.text = LocalizationManager.Instance.GetString(isPlayerCards ? YourCardsId : TheirCardsId);
    }
}
