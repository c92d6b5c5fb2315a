/*
 * Produces a card order from a seed, picking one of two algorithms by version. The older draws
 * from per-item buckets, weighting large buckets and curses higher and blocking runs of more than
 * three of one kind while the other kind remains. The newer does random pairwise swaps, then
 * repairs the first six cards until they hold two to four non-curse cards. Both draw from Unity's
 * shared random generator after reseeding it, so the same seed, version and input order give the
 * same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ShuffleUtility
{
    public const int CurrentVersion = 0;
    private const int kHandSize = 6;

    /// <summary>
    /// Groups every copy of one item id; IsCurse comes from the first card's prefab, so all cards
    /// sharing an id count as the same kind.
    /// </summary>
    public class CardBucket
    {
        public Stack<CardInstance> Cards = new Stack<CardInstance>();
        public readonly bool IsCurse;
        public float Weight = 1;

        public CardBucket(CardInstance cardInstance)
        {
            IsCurse = cardInstance.m_prefab.GetComponent<BaseCard>().IsCurse;
        }
    }

    private enum HandBalance
    {
        Balanced,
        ShipHeavy,
        CurseHeavy,
    };

    public static IEnumerable<CardInstance> Shuffle(IEnumerable<CardInstance> cards, int seed, int version)
    {
        UnityEngine.Random.seed = seed;

        // Only this version constant selects the swap-and-balance algorithm; every other value
        // uses Shuffle_MK1.
        if (version == BackendGameHeader.BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION)
        {
            return Shuffle_NewNoWeights(cards);
        }
        return Shuffle_MK1(cards);
    }

    private static IEnumerable<CardInstance> Shuffle_MK1(IEnumerable<CardInstance> cards)
    {
        Dictionary<ItemId, CardBucket> cardBuckets = new Dictionary<ItemId, CardBucket>();

        int totalNumCards = 0;
        foreach (CardInstance card in cards)
        {
            CardBucket cardBucket;
            if (!cardBuckets.TryGetValue(card.CardItemId, out cardBucket))
            {
                cardBucket = new CardBucket(card);
                cardBuckets[card.CardItemId] = cardBucket;
            }
            cardBucket.Cards.Push(card);
            totalNumCards++;
        }

        List<CardBucket> bucketsWithItems = new List<CardBucket>(cardBuckets.Values);

        List<CardInstance> cardList = new List<CardInstance>();
        int numSeenCards = 0;
        // numSeenCards counts consecutive non-curse draws and numCurseCards consecutive curse
        // draws; drawing one kind resets the other's count.
        int numCurseCards = 0;
        while (cardList.Count < totalNumCards)
        {
            // Compute card totals
            int numShipsCards = 0;
            int numCursesCards = 0;
            int total = 0;
            foreach (CardBucket cardBucket in bucketsWithItems)
            {
                numShipsCards += cardBucket.Cards.Count * (cardBucket.IsCurse ? 0 : 1);
                numCursesCards += cardBucket.Cards.Count * (cardBucket.IsCurse ? 1 :0);
                total += cardBucket.Cards.Count;
            }

            // Compute weights
            foreach (CardBucket cardBucket in bucketsWithItems)
            {
                // A non-curse bucket with 3 of 30 remaining cards gets 3/30*50 = 5; a curse bucket
                // of that size gets 6.25, ceiled to 7. The cap of 20 limits very large buckets,
                // and ceiling keeps any bucket with cards at weight 1 or more.
                float baseWeight = (float)cardBucket.Cards.Count / (float)total * 50.0f;
                baseWeight *= cardBucket.IsCurse ? 1.25f : 1.0f;
                baseWeight = Mathf.Clamp(baseWeight, 0, 20);
                baseWeight = Mathf.Ceil(baseWeight);

                // After three non-curses in a row, while curses remain, non-curse buckets get
                // weight 0 so the next draw is a curse; the same holds for curses while non-curses
                // remain. Once one kind runs out the rule stops applying.
                if ((numSeenCards >= 3 && (numCursesCards > 0) && !cardBucket.IsCurse) ||
                    (numCurseCards >= 3 && (numShipsCards > 0) && cardBucket.IsCurse))
                {
                    baseWeight = 0;
                }

                cardBucket.Weight = baseWeight;
            }

            float totalWeight = 0.0f;
            foreach (CardBucket cardBucket in bucketsWithItems)
            {
                totalWeight += cardBucket.Weight;
            }

            // The float overload of Range can return its upper bound, so randomValue may equal
            // totalWeight and match no bucket in the cumulative scan; the fallback below then
            // takes the last bucket.
            float randomValue = UnityEngine.Random.Range(0, totalWeight);
            float temp = 0.0f;
            CardBucket chosenBucket = null;
            foreach (CardBucket cardBucket in bucketsWithItems)
            {
                temp += cardBucket.Weight;
                if (randomValue < temp)
                {
                    chosenBucket = cardBucket;
                    break;
                }
            }

            if (chosenBucket == null)
            {
                chosenBucket = bucketsWithItems.Last();
            }

            cardList.Add(chosenBucket.Cards.Pop());

            // Remove buckets without enough remaining cards, so we can avoid all-card hand at the end
            if (chosenBucket.Cards.Count == 0)
                bucketsWithItems.Remove(chosenBucket);

            // proc mixing control cards together
            if (chosenBucket.IsCurse)
            {
                numCurseCards++;
                numSeenCards = 0;
            }
            else
            {
                numSeenCards++;
                numCurseCards = 0;
            }
        }

        return cardList;
    }

    private static IEnumerable<CardInstance> Shuffle_NewNoWeights(IEnumerable<CardInstance> cards)
    {
        List<CardInstance> cardList = new List<CardInstance>();
        int totalNumCards = 0;
        foreach (CardInstance card in cards)
        {
            cardList.Add(card);
            totalNumCards++;
        }

        // Performs exactly totalNumCards swaps of two distinct random positions; finding a b
        // different from a needs at least two cards.
        for (int i = 0; i < totalNumCards; ++i)
        {
            int a = UnityEngine.Random.Range(0, totalNumCards);
            int b;
            do
            {
                b = UnityEngine.Random.Range(0, totalNumCards);
            }
            while (b == a);

            CardInstance tempCard = cardList[a];
            CardInstance tempCard2 = cardList[b];
            cardList[b] = tempCard;
            cardList[a] = tempCard2;
        }

        HandBalance balance = IsHandBalanced(cardList);
        // Each BalanceHand call moves one card across the hand boundary, changing the non-curse
        // count by one; six non-curses take two calls to reach four.
        while (balance != HandBalance.Balanced)
        {
            cardList = BalanceHand(cardList, balance);
            balance = IsHandBalanced(cardList);
        }

        return cardList;
    }

    private static HandBalance IsHandBalanced(List<CardInstance> deck)
    {
        int numNotCurses = 0;

        // Only the first kHandSize cards are inspected, so the deck must hold at least six.
        for (int i = 0; i < kHandSize; ++i)
        {
            if (!deck[i].m_prefab.GetComponent<BaseCard>().IsCurse)
                numNotCurses++;
        }

        // Balanced means two to four non-curse cards among the first six.
        if (numNotCurses > 4)
            return HandBalance.ShipHeavy;
        else if (numNotCurses < 2)
            return HandBalance.CurseHeavy;

        return HandBalance.Balanced;
    }

    private static List<CardInstance> BalanceHand(List<CardInstance> deck, HandBalance balance)
    {
        // for a ship heavy hand, swap the first card in the hand that isn't a curse with the last
        // curse in the deck; for a curse heavy hand, the other way around

        int swapIndexA = 0;
        // A ShipHeavy hand has at least five non-curses and a CurseHeavy hand at least five
        // curses, so this loop finds a match within the hand.
        for (int i = 0; i < kHandSize; ++i)
        {
            if (balance == HandBalance.ShipHeavy)
            {
                if (!deck[i].m_prefab.GetComponent<BaseCard>().IsCurse)
                {
                    swapIndexA = i;
                    break;
                }
            }
            else if (deck[i].m_prefab.GetComponent<BaseCard>().IsCurse)     // CurseHeavy
            {
                swapIndexA = i;
                break;
            }
        }

        // Walks backwards from the end of the deck for the last card of the opposite kind; the
        // deck must hold such a card for the loop to stop.
        int swapIndexB = deck.Count;
        bool swapCard = false;
        do
        {
            swapCard = false;
            swapIndexB--;
            if (balance == HandBalance.ShipHeavy)
            {
                if (deck[swapIndexB].m_prefab.GetComponent<BaseCard>().IsCurse)
                {
                    swapCard = true;
                }
            }
            else if (!deck[swapIndexB].m_prefab.GetComponent<BaseCard>().IsCurse)     // CurseHeavy
            {
                swapCard = true;
            }
        }
        while (!swapCard);

        var temp = deck[swapIndexA];
        var temp2 = deck[swapIndexB];
        deck[swapIndexB] = temp;
        deck[swapIndexA] = temp2;

        // The swap is done in place, so the same list is returned.
        return deck;
    }
}
