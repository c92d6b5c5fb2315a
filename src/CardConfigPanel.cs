/*
 * Builds a card editor for one faction deck with two containers: a carousel of available cards and
 * an in-play container, both filtered by the current step (ships, curses or crafts). Init must run
 * first, since it sets the step, the faction item id used for lookups and the default rarity sort.
 * StartFromScratch or DisplayDeckConfig fill the carousel with owned cards and then unowned
 * product cards, and empty or refill the in-play container. In-play cards are stored through
 * DeckConfigModerator when the panel is marked for destroy or when StoreCardsInPlay is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorvoliaIds;
using UnityEngine;

public class CardConfigPanel : Panel
{
	protected const string panelConfigName = "card config panel";
    public DragDropCarousel m_Carousel;
    public DragDropDeckContainer m_InPlay;

    public AudioClip[] ClearCardSounds;
    [SerializeField] protected BootyButton m_nextButton;
    public enum SortType
    {
        rarity,
        rarityShipQuantity
    }
    /// <summary>
    /// Chooses how AddUnownedCards orders unowned cards; Init resets it to rarity.
    /// </summary>
    protected SortType m_sortType;
    public enum CardConfigStep
    {
        Ships,
        Curses,
        Crafts
    }
    protected CardConfigStep m_cardConfigStep;
    protected string m_avatarDefDeckItemId = string.Empty;
    /// <summary>
    /// Ordered from lowest to highest rarity; sorts use the index of the first entry that a card's
    /// background sprite name contains.
    /// </summary>
    protected string[] rarity = new string[] { "Card_Uncommon", "Card_Rare", "Card_UltraRare" };
    /// <summary>
    /// Ship sorts before Curse in the type tie-break.
    /// </summary>
    protected string[] cardTypes = new string[] { "Ship", "Curse" };
    

    public void Init(CardConfigStep cardConfigStep, string avatarDefDeckItemId)
    {
        m_cardConfigStep = cardConfigStep;
        m_sortType = SortType.rarity;
        m_avatarDefDeckItemId = avatarDefDeckItemId;
        m_Carousel.m_FactionItemId = avatarDefDeckItemId;
        m_InPlay.m_FactionItemId = avatarDefDeckItemId;
    }

    public override void OnMarkedForDestroy()
    {
        // Saved before base teardown, while the in-play container still holds its cards.
        DeckConfigModerator.Instance.StoreCardsInPlay(m_cardConfigStep, m_InPlay.GetEquippedCards());
        base.OnMarkedForDestroy();
    }

	protected void StartFromScratch()
	{
		// Owned cards are added first and unowned ones after them.
		m_Carousel.Reset();
        
        var ownedCardsOfAppropriateType = GetOwnedCardsOfAppropriateType();

        var configs = ownedCardsOfAppropriateType.Values.ToList();

        // In the crafts step, starter copies and cards absent from every recipe are dropped, and
        // the rest is sorted by rarity, type and quantity.
        if (m_cardConfigStep == CardConfigStep.Crafts)
        {
            RemoveNonRecipeCards(ref configs);
            SortByRarityTypeQuantity(ref configs, rarity, cardTypes);
        }

        AddCardsToContainer(m_Carousel, configs, true);

        AddUnownedCards();

        // The in-play container is emptied, so starting from scratch leaves no cards in play.
        m_InPlay.Reset();

        if (ClearCardSounds != null && 0 < ClearCardSounds.Length)
		{
			Util.PlaySound(ClearCardSounds[UnityEngine.Random.Range(0, ClearCardSounds.Length)]);
		}
	}

    protected void SetupAobPanel(string headerTitle, string spriteName, Action topButtonPressed)
    {
        Singleton<AobPanelManager>.Instance.SetHeaderTitle(headerTitle);
        Singleton<AobPanelManager>.Instance.ActivateTopRightButtonAndRegisterCallback(spriteName, topButtonPressed);
    }

    protected void StoreCardsInPlay()
    {
        DeckConfigModerator.Instance.StoreCardsInPlay(m_cardConfigStep, m_InPlay.GetEquippedCards());
    }

    protected void DisplayDeckConfig(DeckConfig inPlayConfig)
    {
        List<DeckConfig.CardConfig> currentDeck = new List<DeckConfig.CardConfig>();
        if (inPlayConfig != null)
        {
            // Only in-play cards matching the current step are kept; with no config, nothing
            // starts in play but the carousel is still rebuilt.
            currentDeck = new List<DeckConfig.CardConfig>(inPlayConfig.SelectedCards.Where((card) => IsCardOfAppropriateType(card.Id)));
        }

        var cards = GetOwnedCardsOfAppropriateType();

        // Remove the current cards in play from the total available cards.
        foreach (var card in currentDeck.ToList())
        {
            DeckConfig.CardConfig availableCardToSubstract = null;
            if (cards.TryGetValue(card.Id, out availableCardToSubstract))
            {
                // An in-play count above the owned count is cut down to the owned count.
                if (card.NumEquipped > availableCardToSubstract.NumEquipped)
                {
                    currentDeck[currentDeck.IndexOf(card)] = new DeckConfig.CardConfig(card.Id, availableCardToSubstract.NumEquipped);
                }
                // Example: owned 5 and in play 3 leaves 2 available. Owned 2 and in play 3 trims
                // the in-play entry to 2, and availability clamps to 0, which removes the card
                // from the carousel list.
                availableCardToSubstract.NumEquipped = Mathf.Clamp(availableCardToSubstract.NumEquipped - card.NumEquipped, 0, availableCardToSubstract.NumEquipped);
                if (availableCardToSubstract.NumEquipped == 0)
                {
                    cards.Remove(availableCardToSubstract.Id);
                }
            }
            else
            {
                //If the card was not found in the top carousel, then we shouldn't add it to the inPlay container.
                currentDeck.Remove(card);
            }
        }
        
        m_Carousel.Reset();

        var restOfCards = cards.Values.ToList();

        if (m_cardConfigStep == CardConfigStep.Crafts)
        {
            RemoveNonRecipeCards(ref restOfCards);
            SortByRarityTypeQuantity(ref restOfCards, rarity, cardTypes);
        }

        AddCardsToContainer(m_Carousel, restOfCards, true);
        
        AddUnownedCards();

        m_InPlay.Reset();

        // In-play cards are re-added as owned.
        AddCardsToContainer(m_InPlay, currentDeck, true);
    }

    private bool IsCardOfAppropriateType(ItemId itemId)
    {
        return IsCardOfAppropriateType(GameSession.Products.FindItemDefinition(itemId) as CardDefinition);
    }

    private bool IsCardOfAppropriateType(CardDefinition cardDefinition)
    {
        var card = cardDefinition.Card.GetComponent<BaseCard>();
        return IsBaseCardAppropriate(card);
    }

    private bool IsUnownedCardOfAppropriateType(CardDefinition cardDefinition)
    {
        var card = cardDefinition.Card.GetComponent<BaseCard>();

        if (IsBaseCardAppropriate(card))
        {

            BackendItem item = null;
            // An unowned card of the right type is one with no inventory entry under its id.
            return !GameSession.Profile.Inventory.TryGetValue(cardDefinition.Id, out item);
        }
        return false;
    }

    private bool IsBaseCardAppropriate(BaseCard card)
    {
        if (m_cardConfigStep == CardConfigStep.Crafts)
        {
            // We want to see all cards at this step.
            return true;
        }

        // The curses step accepts only curse cards; the ships step accepts only non-curse cards.
        return card.IsCurse == (m_cardConfigStep == CardConfigStep.Curses);
    }

    private List<BackendProduct> GetPurchaseListForCardConfig()
    {
        BackendProduct.ProductType productTypeFilter = BackendProduct.ProductType.Unknown;
        switch (m_cardConfigStep)
        {
            case CardConfigStep.Crafts:
                break;
            case CardConfigStep.Ships:
                productTypeFilter = BackendProduct.ProductType.Ship;
                break;
            case CardConfigStep.Curses:
                productTypeFilter = BackendProduct.ProductType.Curse;
                break;
            default:
                break;
        }

        // The crafts step starts from an empty list here; GetCompleteBackEndProductList then adds
        // both curse and ship products for it.
        var products = productTypeFilter == BackendProduct.ProductType.Unknown ? new List<BackendProduct>() : GameSession.Products.GetNonPurchasableProducts(productTypeFilter, null);
        return products;
    }

    private List<BackendProduct> GetCompleteBackEndProductList()
    {
        List<BackendProduct> products = GetPurchaseListForCardConfig();

        if (m_cardConfigStep == CardConfigStep.Crafts)
        {
            //Add curse and ship
            products.AddRange(GameSession.Products.GetNonPurchasableProducts(BackendProduct.ProductType.Curse, null));
            products.AddRange(GameSession.Products.GetNonPurchasableProducts(BackendProduct.ProductType.Ship, null));
        }
        return products;
    }


    private Dictionary<ItemId, DeckConfig.CardConfig> GetOwnedCardsOfAppropriateType()
    {
        // The faction is found by the deck item id set in Init, and only its cards can appear as
        // owned.
        var faction = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(m_avatarDefDeckItemId);

        Dictionary<ItemId, DeckConfig.CardConfig> availableCardConfigs = new Dictionary<ItemId, DeckConfig.CardConfig>();
        foreach (var card in faction.Cards.Where((card) => IsCardOfAppropriateType(card)))
        {
            // Now we will loop through these cards if they are in our inventory.
            BackendItem item = null;
            if (GameSession.Profile.Inventory.TryGetValue(card.Id, out item))
            {
                // The count is the inventory count, so each owned copy becomes one carousel item.
                availableCardConfigs[card.Id] = new DeckConfig.CardConfig(card.Id, item.Count);
            }
        }
        return availableCardConfigs;
    }

    private List<DeckConfig.CardConfig> GetUnownedCardsOfAppropriateType()
    {
        var faction = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(m_avatarDefDeckItemId);

        List<DeckConfig.CardConfig> availableCardConfigs = new List<DeckConfig.CardConfig>();
        var products = GetCompleteBackEndProductList();
        foreach (var card in products)
        {
            // Products whose item is not a card of this faction are skipped, and each unowned card
            // is listed once with a count of 1.
            var cardDef = faction.GetCardDefinitionFromId(card.AssociatedItemId);
            if (cardDef != null && IsUnownedCardOfAppropriateType(cardDef))
            {
                availableCardConfigs.Add(new DeckConfig.CardConfig(card.AssociatedItemId, 1));
            }
        }
        return availableCardConfigs;
    }

    private void AddCardsToContainer(DragDropDeckContainer container, IEnumerable<DeckConfig.CardConfig> cardConfigs, bool owned)
    {
        foreach (var cardConfig in cardConfigs)
        {
            CardDefinition def = GameSession.Products.FindItemDefinition(cardConfig.Id) as CardDefinition;
            // A config with a count of zero adds nothing.
            for (int i = 0; i < cardConfig.NumEquipped; i++)
            {
                container.AddItemToDeck(def, owned);
            }
        }
    }

    private void AddUnownedCards()
    {
        var restOfCards = GetUnownedCardsOfAppropriateType();
        if (m_cardConfigStep == CardConfigStep.Crafts)
        {
            // In crafts, starter cards owned only up to their starter count are also offered as
            // unowned entries, and the whole list is then limited to recipe cards.
            restOfCards.AddRange(GetStarterCardsToPurchase());
            RemoveCardsNotFoundInRecipe(ref restOfCards);
        }

        switch (m_sortType)
        {
            case SortType.rarity:
                SortByRarity(ref restOfCards, rarity);
                break;
            case SortType.rarityShipQuantity:
                SortByRarityTypeQuantity(ref restOfCards, rarity, cardTypes);
                break;
            default:
                break;
        }

        // Added with owned false, after the owned cards already placed in the carousel.
        AddCardsToContainer(m_Carousel, restOfCards, false);
    }

    private void PrintSort(List<DeckConfig.CardConfig> cardList)
    {
        if (Debug.isDebugBuild)
        {
            foreach (var elem in cardList)
            {
                var card = GetCard(elem);
                Debug.Log("Sort: " + card.Info.GetSpriteName() + "\n");
            }
        }
    }

    private void SortByRarity(ref List<DeckConfig.CardConfig> cardList, string[] rarity)
    {
        cardList.Sort(delegate (DeckConfig.CardConfig t1, DeckConfig.CardConfig t2)
        {
            var card1 = GetCard(t1);
            var card2 = GetCard(t2);

            string rarityString1 = card1.Info.GetBackgroundSpriteName();
            string rarityString2 = card2.Info.GetBackgroundSpriteName();


            // Ascending index: cards matching no rarity get -1 and come first, then Uncommon, Rare
            // and UltraRare.
            return GetStringInArrayValue(rarity, rarityString1, rarityString2);
        });
        PrintSort(cardList);
    }
    private void SortByRarityTypeQuantity(ref List<DeckConfig.CardConfig> cardList, string[] rarity, string[] types)
    {
        cardList.Sort(delegate (DeckConfig.CardConfig t1, DeckConfig.CardConfig t2)
        {
            var card1 = GetCard(t1);
            var card2 = GetCard(t2);

            string rarityString1 = card1.Info.GetBackgroundSpriteName();
            string rarityString2 = card2.Info.GetBackgroundSpriteName();

            var value = GetStringInArrayValue(rarity, rarityString1, rarityString2);
            if (value == 0)
            {
                string typeString1 = card1.Info.GetSpriteName();
                string typeString2 = card2.Info.GetSpriteName();

                // Ties on rarity order Ship before Curse by sprite name, and names matching
                // neither come first.
                value = GetStringInArrayValue(types, typeString1, typeString2);
                if (value == 0)
                {
                    int cardQuantity1 = t1.NumEquipped;
                    int cardQuantity2 = t2.NumEquipped;
                    // in order to int sorting in decreasing order we need to invert them.
                    value = cardQuantity2.CompareTo(cardQuantity1);
                }
            }
            return value;
        });
        PrintSort(cardList);
    }

    protected Card GetCard(DeckConfig.CardConfig cardConfig)
    {
        var def = GameSession.Products.FindItemDefinition(cardConfig.Id) as CardDefinition;
        Card card = def.Card.GetComponent<Card>();
        return card;
    }

    protected int GetStringInArrayValue(string[] rarity, string str1, string str2)
    {
        int id1 = GetCardEqualStringValue(rarity, str1);
        int id2 = GetCardEqualStringValue(rarity, str2);

        // Negative when str1 matches an earlier entry than str2.
        return id1.CompareTo(id2);
    }

    int GetCardEqualStringValue(string[] stringArray, string name)
    {
        int n = stringArray.Length;
        int index = -1;
        for (int i = 0; i < n; ++i)
        {
            // The first entry contained in the name wins; a name containing Card_Rare maps to 1,
            // and no match leaves -1.
            if (name.Contains(stringArray[i]))
            {
                index = i;
                break;
            }
        }
        return index;
    }

    private void RemoveNonRecipeCards(ref List<DeckConfig.CardConfig> currentDeck)
    {
        // Starter copies are removed before the recipe filter runs.
        RemoveStarterDeckCards(ref currentDeck);

        // Remove any cards that don't appear in the recipe.
        RemoveCardsNotFoundInRecipe(ref currentDeck);
    }

    private void RemoveCardsNotFoundInRecipe(ref List<DeckConfig.CardConfig> currentDeck)
    {
        var cardsToRemove = new List<DeckConfig.CardConfig>();
        foreach (var card in currentDeck)
        {
            if (!GameSession.Products.IsCardInRecipes(card.ItemID))
            {
                cardsToRemove.Add(card);
            }
        }

        currentDeck = currentDeck.Except(cardsToRemove).ToList();
    }

    private void RemoveStarterDeckCards(ref List<DeckConfig.CardConfig> currentDeck)
    {
        var starterCards = DeckConfig.GetStarterDeckConfigFromServer();
        foreach (var starterCardConfig in starterCards)
        {
            var cardConfig = currentDeck.Find(config => config.ItemID == starterCardConfig.ItemID);
            if (cardConfig != null)
            {
                // Example: starter 2 and owned 3 leaves 1 copy, while owned 2 or fewer removes the
                // entry. The count is changed on the config object itself.
                if (starterCardConfig.NumEquipped >= cardConfig.NumEquipped)
                {
                    currentDeck.Remove(cardConfig);
                }
                else
                {
                    cardConfig.NumEquipped -= starterCardConfig.NumEquipped;
                }
            }
        }
    }

    private List<DeckConfig.CardConfig> GetStarterCardsToPurchase()
    {
        var cardConfigsToPurchase = new List<DeckConfig.CardConfig>();
        var currentCardConfigs = GetOwnedCardsOfAppropriateType().Values;
        var currentDeck = currentCardConfigs.ToList();
        var starterCards = DeckConfig.GetStarterDeckConfigFromServer();
        foreach (var starterCardConfig in starterCards)
        {
            var cardConfig = currentDeck.Find(config => config.ItemID == starterCardConfig.ItemID);
            if (cardConfig != null)
            {
                // Only cards owned at or below their starter count qualify. Each is listed once,
                // with the owned config's count overwritten to 1, and starter cards not owned at
                // all are skipped.
                if (starterCardConfig.NumEquipped >= cardConfig.NumEquipped)
                {
                    cardConfig.NumEquipped = 1;
                    cardConfigsToPurchase.Add(cardConfig);
                }
            }
        }

        return cardConfigsToPurchase;
    }
}
