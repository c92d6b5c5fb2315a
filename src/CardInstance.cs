/*
 * Tracks individual cards and the decks that deal them. Each CardInstance takes the next
 * sequential id from a static counter and registers itself in a static table, so it can be found
 * by id until ResetCardDispenser clears the table and restarts ids at zero. DeckInstance holds an
 * ordered card array, built either by a seeded shuffle of a deck configuration's selected cards or
 * in order from a list of item ids. RefillHand deals unused cards in array order, and when the
 * array runs out and reshuffling is allowed, it shuffles the used cards back in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

public class CardInstance
{
	/// <summary>
	/// Pre-incremented before use, so the first id handed out is 0.
	/// </summary>
	static int g_idDispenser = DISPENSER_SEED;
    static readonly Dictionary<int, CardInstance> g_cards = new Dictionary<int, CardInstance>();
    private const int DISPENSER_SEED = -1;


	public GameObject    m_card;
	public readonly GameObject m_prefab;
	public readonly ItemId CardItemId;
    public readonly int SequentialId;

	public bool          m_used;   // Reset when a deck is shuffled.

    
    public CardInstance(CardDefinition definition)
    {
        m_prefab = definition.Card;
        CardItemId = definition.Id;
		SequentialId = ++g_idDispenser;
        g_cards[SequentialId] = this;
    }

    public bool IsSpawner()
    {
        return m_prefab.GetComponent<SpawnShip>() != null;
    }

    /// <summary>
    /// Throws KeyNotFoundException for unknown ids, including every id issued before the last
    /// ResetCardDispenser.
    /// </summary>
    public static CardInstance GetCardInstanceFromID(int sequentialID)
    {
        return g_cards[sequentialID];
    }

    public static void ResetCardDispenser()
    {
		g_idDispenser = DISPENSER_SEED;
        g_cards.Clear();
    }
}

public class DeckInstance
{
	DeckConfig          m_deckConfig;
	readonly bool       m_reshuffle;  // If false, use the the default set of cards for the deck.
	protected int       m_seed;
	protected int       m_numShuffles;
    protected CardInstance[]  m_cards;
    protected List<CardInstance> m_hand;


    int m_shuffleVersion = 0;


    /// <summary>
    /// Creates one CardInstance per equipped copy, shuffles them with the given seed and version,
    /// and allows reshuffling in RefillHand.
    /// </summary>
    public DeckInstance(DeckConfig deckConfig, int shuffleVersion, int seed)
    {
        m_deckConfig = deckConfig;
        m_shuffleVersion = shuffleVersion;
        m_seed       = seed;
        m_cards      = null;
        m_hand       = null;


		m_cards = ShuffleUtility.Shuffle(CollectAllCards(), m_seed, m_shuffleVersion).ToArray();
		m_reshuffle = true;
    }

    /// <summary>
    /// Cards are resolved against the default faction, kept in the order given and not shuffled.
    /// m_reshuffle is false, so RefillHand stops once the array is used up.
    /// </summary>
    public DeckInstance(IEnumerable<string> cardItemIds)
    {
        FactionInstance defaultFaction = FactionDefinitionDB.Instance().DefaultDeck;
        m_deckConfig = global::DeckConfig.CreateDefaultDeckConfig();

        m_cards = new CardInstance[cardItemIds.Count()];
        int cardIndex = 0;

        foreach (string cardItemId in cardItemIds)
        {
            m_cards[cardIndex++] = new CardInstance(defaultFaction.GetCardDefinitionFromId(new ItemId(cardItemId)));
        }

        m_reshuffle = false;
    }

    public DeckConfig DeckConfig
    {
        get { return m_deckConfig; }
    }

	public FactionInstance Faction
	{
        get { return FactionDefinitionDB.Instance().FindByItem(m_deckConfig.FactionItemID); }
	}

	public int Seed
	{
		get { return m_seed; }
	}

    /// <summary>
    /// Returns a copy of the hand. The result is null before the first RefillHand and after
    /// CleanupHand.
    /// </summary>
    public CardInstance[] GetHand()
    {
        if (m_hand == null)
        {
            return null;
        }

        return m_hand.ToArray();
    }
		
    /// <summary>
    /// Starts a new hand and walks m_cards from the front, taking unused cards until
    /// Faction.HandSize is reached. Example: 10 cards with 4 unused and a hand size of 6 take all
    /// 4. The 6 used cards are then reset and shuffled, and the array becomes the 4 hand cards
    /// followed by those 6. The walk resumes at index 4 and takes 2 more.
    /// </summary>
    public void RefillHand()
    {
        m_hand = new List<CardInstance>();

        int index = 0;
		while (m_hand.Count < Faction.HandSize)
		{
            if (index < m_cards.Length)
            {
                if (!m_cards[index].m_used)
                {
                    m_hand.Add(m_cards[index]);
                }

                ++index;
            }
            else if (m_reshuffle)
            {
                // If no card was used, there is nothing to reshuffle and the hand stays short.
                CardInstance[] cardsToShuffle = m_cards.Where(card => card.m_used).ToArray();
                if (cardsToShuffle.Length == 0)
                {
                    break;
                }
				foreach(var c in cardsToShuffle)
				{
					c.m_used = false;
				}

				++m_numShuffles;

                // Adding m_numShuffles to the seed gives each reshuffle a different order that can
                // be reproduced from the same seed.
                cardsToShuffle = ShuffleUtility.Shuffle(cardsToShuffle, m_seed + m_numShuffles, m_shuffleVersion).ToArray();
                // Reaching the end means every unused card is already in the hand, so the hand
                // plus the reshuffled used cards fill the new array exactly. Putting the hand
                // first lets index continue right after it.
                m_cards = new CardInstance[m_cards.Length];

                index = 0;
                for (; index < m_hand.Count; ++index)
                {
                    m_cards[index] = m_hand[index];
                }

                for (int i = 0; i < cardsToShuffle.Length; ++i)
                {
                    m_cards[index + i] = cardsToShuffle[i];
                }
            }
            else
            {
                break;
            }
		}
    }

    public void CleanupHand()
    {
        m_hand = null;
    }


	static void PrintCards(CardInstance[] deck, System.Text.StringBuilder logger)
	{
		for (int i = 0; i < deck.Length; ++i)
		{
			CardInstance c = deck[i];
			logger.AppendLine(string.Format("\t{0}: {1}", i, c.m_prefab.name));
		}
	}

	public override string ToString()
	{
		System.Text.StringBuilder logger = new System.Text.StringBuilder();
		logger.AppendLine(string.Format("Seed: " + m_seed.ToString()));
		logger.AppendLine(string.Format("DeckName: {0})", Faction.DisplayName));

		logger.AppendLine("Cards:");
		PrintCards(m_cards, logger);

		int numSpawners = 0;
		foreach (var c in m_cards)
		{
			if (c.IsSpawner())
			{
				++numSpawners;
			}
		}
		logger.AppendLine(string.Format("\tTotalCards = {0} NumShips = {1}", m_cards.Length, numSpawners));

		return logger.ToString ();
	}

    /// <summary>
    /// A null config yields an empty deck. Each equipped copy is a separate CardInstance with its
    /// own sequential id.
    /// </summary>
    List<CardInstance> CollectAllCards()
    {
		List<CardInstance> masterDeck = new List<CardInstance>();

		if (m_deckConfig != null)
		{
			FactionInstance faction = Faction;

			// Add the cards in order.
			foreach (var cardConfig in m_deckConfig.SelectedCards)
			{
				var cardDef = faction.GetCardDefinitionFromId(cardConfig.Id);
				for (int numAdded = 0; numAdded < cardConfig.NumEquipped; ++numAdded)
				{
					masterDeck.Add(new CardInstance(cardDef));
				}
			}
		}

        return masterDeck;
    }

    /// <summary>
    /// Appends the new card at the end of the current order without shuffling, and returns it.
    /// </summary>
    public CardInstance AddCard(CardDefinition cardDefinition)
    {
        List<CardInstance> cardList = new List<CardInstance>(m_cards);
        CardInstance addedCard = new CardInstance(cardDefinition);

        cardList.Add(addedCard);
        m_cards = cardList.ToArray();

        return addedCard;
    }
}
