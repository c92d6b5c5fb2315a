/*
 * Drives the crafting screen, where the player drops up to three cards into slots and, if they
 * form a recipe, buys its result. Initialize sets up the base card panel for the craft step,
 * restores any stored cards and may run the tutorial grant. After that, Update calls IsConfigValid
 * every frame. That method checks the equipped cards, sets the prompt label, looks up the recipe
 * and turns the output preview on or off. The recipe it finds in m_recipeId is shared with
 * EnableOutput and OnCraftPressed. OnCraftPressed buys that recipe and then clears the slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CraftConfigPanel : CardConfigPanel
{
    private const string oneMoreCardMessage = "T_CRAFT_ONE_MORE_CARD";
    private const string twoMoreCardsMessage = "T_CRAFT_TWO_MORE_CARDS";
    private const string defaultCraftMessage = "T_CRAFT_THREE_CARDS";
    private const string cardsDoNotCombineMessage = "T_CRAFT_CARDS_DONT_COMBINE";
    private const string configTitle = "T_CRAFT_TITLE";

    private const string tutorialTitle = "T_CRAFT_TUTORIAL_NO_CARDS_TITLE";
    private const string tutorialTitleCraft = "T_CRAFT_TUTORIAL_CRAFT_CARDS_TITLE";
    private const string tutorialBody = "T_CRAFT_TUTORIAL_NO_CARDS_BODY";
    private const string tutorialBodyCraft = "T_CRAFT_TUTORIAL_CRAFT_CARDS_BODY";

    private const string randomTitle = "T_CRAFT_RANDOM_CARD_ALERT_TITLE";
    private const string randomBody = "T_CRAFT_RANDOM_CARD_ALERT_BODY";

    private const string craftPurchaseTitle = "T_CRAFT_PURCHASE_TITLE";
    private const string craftPurchaseBody = "T_CRAFT_PURCHASE_BODY";
    private const string craftPurchaseBodyBonus = "T_CRAFT_PURCHASE_BODY_BONUS";
    private const string craftPurchaseLoading = "T_CRAFT_PURCHASE_LOADING";

    private const string shopIconName = "HUD_Store";
    private const string defaultCardBackName = "Details";
    private const string cardBackSpriteFormat = "D01_Card_{0}";

    private const int MaxCraftableCards = 3;
    private const float ShiftCardOutput = 1.5f;

    public UILabel CraftOutputLabel;
    public UILabel CraftCost;

    public GameObject CraftCard1;
    public GameObject CraftCard2;
    public GameObject QuestionMark;

    public GameObject CraftContObj;
    public GameObject EqualSign;

    /// <summary>
    /// Recipe matched by the three slotted cards; set in IsConfigValid and cleared by
    /// DisableOutput, so it is non-null only while a valid blueprint is shown.
    /// </summary>
    private Recipe m_recipeId = null;
    /// <summary>
    /// Result-card visuals created by AddRecipeItemVisual, kept so DisableOutput can destroy them.
    /// </summary>
    List<DragDropItemVisual> m_craftCardList = new List<DragDropItemVisual>();
    /// <summary>
    /// Card ids of the slotted cards in slot order, rebuilt on each validation pass.
    /// </summary>
    List<string> m_cardRecipeList = new List<string>() ;

    /// <summary>
    /// The base Init must run before the m_InPlay and m_Carousel settings that follow, since those
    /// are the base panel's members.
    /// </summary>
    public void Initialize()
    {
        AvatarDefinition avatarDef = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(GameSession.Profile.Backend.AvatarId);
        string deckId = avatarDef.Deck.ItemId;
        Init(CardConfigStep.Crafts, deckId);
        m_InPlay.OnlyOneCardPerSlot = true;
        m_Carousel.AddOwnedToFront = false;

        // Starts with the result preview hidden, so a later valid recipe makes EnableOutput build
        // it fresh.
        DisableOutput();

        m_nextButton.RegisterCallback(OnCraftPressed);
        CraftOutputLabel.text = defaultCraftMessage;
        m_sortType = SortType.rarityShipQuantity;

        SetupAobPanel(configTitle, shopIconName, OnStoreButtonPressed);
        SetupConfig();
        // For players who still need the tutorial, closing the alert grants the starter pack
        // product. The purchase result is then shown in a Salebration panel.
        if (GameSession.DoesPlayerNeedCraftTutorial())
        {
            UI.Alert(tutorialTitleCraft, tutorialBodyCraft, delegate () {
                GameSession.AwardProduct(new ProductId("crafting.starter_pack.1"), 1, VirtualCurrency.gold,
                delegate (BackendPurchaseResponse result) {
                    Singleton<AobPanelManager>.Instance.CreateAndPushFlow(
                    Singleton<AobPanelManager>.Instance.PanelPrefabs.Salebration,
                    delegate (SalebrationPanel panel) {
                        panel.InitializeWithPurchaseResult(result, SalebrationPanel.PurchaseType.Generic, true);
                    }
                );
                }
                );
            });
        }
        // Both sprites are switched to the default faction deck atlas, so the card-back lookup in
        // ShowRandomCardForRecipe searches that atlas.
        ReplaceMainAtlas(CraftCard2.GetComponent<UISprite>());
        ReplaceMainAtlas(QuestionMark.GetComponent<UISprite>());
    }
    public static void Create()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow(
                Singleton<AobPanelManager>.Instance.PanelPrefabs.CraftPanel,
                delegate (CraftConfigPanel panel)
                {
                    panel.Initialize();
                }
            );
    }

    private void ReplaceMainAtlas(UISprite sprite)
    {
        if (sprite != null)
        {
            FactionInstance factionDefinition = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().DefaultDeck;
            sprite.atlas = factionDefinition.DeckAtlas;
        }
    }

    /// <summary>
    /// Validation runs every frame and also updates the label and the output preview as a side
    /// effect, so the button state and preview follow slot changes at once.
    /// </summary>
    private void Update()
    {
        string errorString;
        m_nextButton.Activated = IsConfigValid(out errorString);
    }

    /// <summary>
    /// Rebuilds the panel after a pushed flow returns: it stores the slotted cards, then Initialize
    /// restores them through SetupConfig.
    /// </summary>
    private void OnFlowPopped()
    {
        SetupAobPanel(configTitle, shopIconName, OnStoreButtonPressed);
        StoreCardsInPlay();
        Initialize();
    }
    /// <summary>
    /// Checks again before buying, in case the config changed since the last frame. The cards in
    /// play are stored before the purchase so they survive the panels pushed afterward.
    /// </summary>
    private void OnCraftPressed()
    {
        string errorString;
        if (!IsConfigValid(out errorString))
        {
            UI.Alert("Avast!", errorString);
            return;
        }

        StoreCardsInPlay();
        GameSession.Purchase(m_recipeId.ResultantProductId, 1, VirtualCurrency.recipe,
            delegate (BackendPurchaseResponse result) {
                Singleton<AobPanelManager>.Instance.CreateAndPushFlow(
                    Singleton<AobPanelManager>.Instance.PanelPrefabs.Salebration,
                    delegate (SalebrationPanel panel) {
                        panel.InitializeWithPurchaseResult(result, SalebrationPanel.PurchaseType.Generic, true);
                        RemoveCraftedCards();
                    }
                );
            },
            null, craftPurchaseTitle, LocalizationManager.Instance.GetString(CraftCard1.activeInHierarchy && CraftCard2.activeInHierarchy ? craftPurchaseBodyBonus : craftPurchaseBody), craftPurchaseLoading);
    }
    private void OnStoreButtonPressed()
    {
        string title = string.Empty;
        bool addOwnedToFront = false;
        StorePanel.Create(title, addOwnedToFront);
    }

    // Functionality
    void SetupConfig()
    {
        var cardConfigs = new List<DeckConfig.CardConfig>(DeckConfigModerator.Instance.GetCardsInPlay(m_cardConfigStep));
        if (cardConfigs.Count != 0)
        {
            DisplayDeckConfig(new DeckConfig(m_avatarDefDeckItemId, cardConfigs));
        }
        else
        {
            StartFromScratch();
        }
    }

    /// <summary>
    /// Returns whether the craft button may be active and writes the localized prompt into
    /// CraftOutputLabel. Two cards give the one-more-card prompt only if those two ids appear in at
    /// least one recipe. Three cards with a matching recipe show the output preview.
    /// </summary>
    bool IsConfigValid(out string errorMessage)
    {
        errorMessage = string.Empty;

        List<DeckConfig.CardConfig> cardList = m_InPlay.GetEquippedCards().ToList();
        int cardListCount = cardList.Count();

        // Some Stuff Here so that we can handle a very specific scenario where the player removes one
        // card from slot 1, meaning the other two slots will have the one more card and cards do not combine
        // message, at that point if the player fills slot 1 again, we need to activate the craft button
        // without having calculated the valid blueprint for this scenario.
        if (cardListCount == MaxCraftableCards && m_recipeId != null)
        {
            return true;
        }
        else if (cardListCount == 2 && m_Carousel.decks.Any(deck => deck.m_DraggedItem != null))
        {
            m_recipeId = null;
            return true;
        }

        string outMessage = string.Empty;
        bool validBlueprint = false;
        m_cardRecipeList.Clear();
        switch (cardListCount)
        {
            case 0:
                outMessage = defaultCraftMessage;
                break;
            case 1:
                outMessage = twoMoreCardsMessage;
                break;
            case 2:
                GetRecipeList(cardList, ref m_cardRecipeList);
                if (m_cardRecipeList.Count > 1 && GameSession.Products.RecipeCount(m_cardRecipeList) > 0)
                {
                    outMessage = oneMoreCardMessage;
                }
                else
                {
                    outMessage = cardsDoNotCombineMessage;
                }
                break;
            case 3:
                outMessage = cardsDoNotCombineMessage;
                // Hides any old preview before the fresh lookup; m_recipeId is null here because
                // the early return above handles the non-null case.
                DisableOutput();

                GetRecipeList(cardList, ref m_cardRecipeList);

                // The lookup runs only when all three ids were added; a cleared list leaves
                // m_recipeId null.
                if (m_cardRecipeList.Count == 3)
                {
                    m_recipeId = GameSession.Products.GetRecipeProduct(m_cardRecipeList);
                }

                // A found recipe clears the prompt text and shows its result; otherwise the
                // cards-don't-combine message stays.
                if (m_recipeId != null)
                {
                    outMessage = string.Empty;
                    EnableOutput();
                    validBlueprint = true;
                }
                break;
            default:
                break;
        }

        CraftOutputLabel.text = LocalizationManager.Instance.GetString(outMessage);
        if (!validBlueprint)
        {
            DisableOutput();
        }

        return validBlueprint;
    }

    bool IsCardsRaritySame(Card card1, Card card2)
    {
        bool sameRarity = true;
        return sameRarity;
    }

    /// <summary>
    /// Appends each card's Id as a string in slot order. If any neighbouring pair is reported as
    /// having different rarity, the list is emptied and the method stops.
    /// </summary>
    void GetRecipeList(List<DeckConfig.CardConfig> cardList, ref List<string> recipeList)
    {
        int cardListCount = cardList.Count;
        for(int i = 0; i < cardListCount; i++ )
        {
            // Verify Rarities
            if (((i + 1) < cardListCount) &&
                (!IsCardsRaritySame(GetCard(cardList.ElementAt(i)), GetCard(cardList.ElementAt(i + 1)))))
            {
                recipeList.Clear();
                return;
            }

            recipeList.Add(cardList.ElementAt(i).Id.ToString());
        }
    }

    /// <summary>
    /// Skips the build while the preview is already showing; without this guard each frame would
    /// stack duplicate visuals.
    /// </summary>
    void EnableOutput()
    {
        if (CraftContObj.activeInHierarchy)
            return;

        CraftCost.text = m_recipeId.GoldCost.ToString();
        CraftContObj.transform.parent.gameObject.SetActive(true);
        EqualSign.SetActive(true);

        UIAnchor relativeAnchor = CraftContObj.GetComponent<UIAnchor>();
        Vector2 relativePosition = relativeAnchor.relativeOffset;

        // A "random" result shows only the card back, so the container shifts further left (x =
        // -3).
        if (m_recipeId.ResultantItemId.ToString() == "random" )
        {
            ShowRandomCardForRecipe(CraftCard2, m_recipeId);
            CraftCard1.SetActive(false);
            relativePosition.x = -3f;
        }
        else
        {
            var cardConfig = DeckConfig.GetCardConfigFromProductId(new ProductId(m_recipeId.ResultantItemId.ToString()));
            CraftCard1.SetActive(true);
            AddRecipeItemVisual(CraftCard1, cardConfig);

            // This must run before the offset is set: it turns CraftCard2's parent on or off, and
            // that decides whether the container shifts by -1.5 or stays at 0.
            ShowRandomCardForRecipe(CraftCard2, m_recipeId);
            relativePosition.x = (CraftCard2.activeInHierarchy) ? -ShiftCardOutput : 0f;
        }
        relativeAnchor.relativeOffset = relativePosition;
    }

    /// <summary>
    /// Does nothing while the preview is hidden. Otherwise it hides the preview, destroys the
    /// created visuals and clears the recipe.
    /// </summary>
    void DisableOutput()
    {
        if (!CraftContObj.activeInHierarchy)
            return;

        CraftContObj.transform.parent.gameObject.SetActive(false);
        foreach (var item in m_craftCardList)
        {
            Destroy(item.gameObject);
        }
        m_craftCardList.Clear();
        m_recipeId = null;
        EqualSign.SetActive(false);
    }

    /// <summary>
    /// Places a result-card visual under CraftContObj at the placeholder's position and rotation.
    /// Tapping the placeholder then opens that card's back panel in StoreNoBuy mode, with the
    /// player's owned count.
    /// </summary>
    void AddRecipeItemVisual(GameObject defaultCraftCard, DeckConfig.CardConfig cardConfig)
    {
        Card card = GetCard(cardConfig);
        DragDropItemVisual effectItem = (DragDropItemVisual)card.CreateVisual(CraftContObj, 0.3f, false, true);
        effectItem.gameObject.transform.position = defaultCraftCard.transform.position;
        effectItem.gameObject.transform.localRotation = defaultCraftCard.transform.localRotation;

        CraftCardPrompt craftPrompt = defaultCraftCard.gameObject.GetComponent<CraftCardPrompt>();
        craftPrompt.Initialize(() =>
        {
            ObjectInfoProvider objectInfoProvider = card.Info;
            CardBackPanel panel = Singleton<AobPanelManager>.Instance.CreateBackOfCard(objectInfoProvider);
            CardDefinition cardDefinition = DeckConfig.FindCardDefinition(card);
            panel.Initialize(CardBackPanel.InitLocation.StoreNoBuy, objectInfoProvider, cardDefinition, GameSession.Profile.GetNumCardsInCollection(cardDefinition), null);
        });
        m_craftCardList.Add(effectItem);
    }
    /// <summary>
    /// Picks the card-back sprite "D01_Card_" plus the recipe's CustomValue, or "Details" when that
    /// is empty. The sprite only changes if the atlas has that name. The card is shown only for
    /// recipes with a distribution, and tapping it raises the random-card alert.
    /// </summary>
    void ShowRandomCardForRecipe(GameObject randomCard, Recipe productId)
    {
        bool hasDistribution = productId.HasDistribution;

        string craftCardName = defaultCardBackName;
        if (!string.IsNullOrEmpty(productId.CustomValue))
        {
            craftCardName = productId.CustomValue;
        }

        UISprite backIconSprite = randomCard.GetComponent<UISprite>();
        UIAtlas spriteAtlas = backIconSprite.atlas;

       
        string newCardBackName = string.Format(cardBackSpriteFormat, craftCardName);
        UIAtlas.Sprite spriteRef = spriteAtlas.GetSprite(newCardBackName);

        if (spriteRef != null)
        {
            backIconSprite.spriteName = newCardBackName;
        }

        randomCard.transform.parent.gameObject.SetActive(hasDistribution);
        if (hasDistribution)
        {
            CraftCardPrompt craftPrompt = randomCard.GetComponent<CraftCardPrompt>();
            craftPrompt.Initialize(() =>
            {
                UI.Alert(randomTitle, randomBody);
            });
        }
    }

    /// <summary>
    /// Empties the craft slots after a purchase so the used cards are no longer shown.
    /// </summary>
    private void RemoveCraftedCards()
    {
        m_InPlay.Reset();
    }
}
