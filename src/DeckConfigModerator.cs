using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Simply holds onto the state of what cards have been put into play in what order in the custom deckbuilding panel.
/// Avoids the caller needing to hold onto their own datastructure.
/// </summary>
public class DeckConfigModerator
{
	public DeckConfigModerator() { }

	private static DeckConfigModerator _instance = null;
	/// <summary>
	/// Created on first access. The public constructor still allows separate instances.
	/// </summary>
	public static DeckConfigModerator Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DeckConfigModerator();
			}
			return _instance;
		}
	}

	//Reset this data when you enter the deck config screen so that all the cards are put back in the bag.
	public void Reset()
	{
		m_cardsPerStep.Clear();
	}

	public void StoreCardsInPlay(CardConfigPanel.CardConfigStep step, IEnumerable<DeckConfig.CardConfig> cards)
	{
		// Copies the sequence, so later changes to the caller's collection do not reach the stored
		// step. Storing the same step again replaces it.
		m_cardsPerStep[step] = new List<DeckConfig.CardConfig>(cards);
	}

	public IEnumerable<DeckConfig.CardConfig> GetCardsInPlay(CardConfigPanel.CardConfigStep step)
	{
		// An unknown step gives an empty list, never null.
		IEnumerable<DeckConfig.CardConfig> ret = new List<DeckConfig.CardConfig>();
		if (m_cardsPerStep.ContainsKey(step) && m_cardsPerStep[step] != null)
		{
			ret = m_cardsPerStep[step];
		}

		return ret;
	}

	public IEnumerable<DeckConfig.CardConfig> GetAllCards()
	{
		IEnumerable<DeckConfig.CardConfig> allCards = new List<DeckConfig.CardConfig>();
		foreach (IEnumerable<DeckConfig.CardConfig> cards in m_cardsPerStep.Values)
		{
			allCards = allCards.Union(cards);
		}

		return allCards;
	}

	public void InitializeWithDeckConfig(DeckConfig deckConfig)
	{
		// Reset first so steps from a previous deck do not survive.
		Reset();
		StoreCardsInPlay(CardConfigPanel.CardConfigStep.Ships, GetCardConfigsOfType(deckConfig, CardConfigPanel.CardConfigStep.Ships));
		StoreCardsInPlay(CardConfigPanel.CardConfigStep.Curses, GetCardConfigsOfType(deckConfig, CardConfigPanel.CardConfigStep.Curses));
	}

	public static IEnumerable<DeckConfig.CardConfig> GetCardConfigsOfType(DeckConfig deckConfig, CardConfigPanel.CardConfigStep type)
	{
		// Cards with no definition or no BaseCard are left out of both steps. The iterator runs
		// when StoreCardsInPlay copies it.
		foreach (DeckConfig.CardConfig card in deckConfig.SelectedCards)
		{
			CardDefinition def = GameSession.Products.FindItemDefinition(card.Id) as CardDefinition;
			if (def != null)
			{
				BaseCard baseCard = def.Card.GetComponent<BaseCard>();
				if (baseCard != null)
				{
					if (baseCard.IsCurse && type == CardConfigPanel.CardConfigStep.Curses || 
						!baseCard.IsCurse && type == CardConfigPanel.CardConfigStep.Ships)
					{
						yield return card;
					}
				}
			}
		}
	}

	//***************************
	//Private data

	private Dictionary<CardConfigPanel.CardConfigStep, List<DeckConfig.CardConfig>> m_cardsPerStep = new Dictionary<CardConfigPanel.CardConfigStep, List<DeckConfig.CardConfig>>();
}
