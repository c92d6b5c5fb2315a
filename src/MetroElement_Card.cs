/*
 * Store tile that sells one card product: it shows the card count, short description and artwork
 * taken from the product's first item, and wires clicks to buying or viewing the card.
 * InitializeWithProduct stores the product that every later click reads, so it must run before any
 * click. A single click buys, going through a cost-type prompt when the product has both gem and
 * gold costs, or buying directly otherwise; either way the result reaches SuccessfulPurchase,
 * which pushes the celebration panel. A double click opens the card's back panel in a no-buy mode.
 */
using System;
using UnityEngine;

// Store view layout containers
public class MetroElement_Card : MetroElement
{

    [SerializeField]
    UILabel m_lblCardCountInProduct;

    BackendProduct m_product;

    public override void InitializeWithProduct(BackendStoreElement backendStoreElement, BackendProduct theProduct, Action<string> singleClick, Action<string> doubleClick)
    {
        m_product = theProduct;

        SetCallbacks(singleClick, doubleClick);

        // Only the first item is read; with no items, the labels and sprite stay as the prefab set
        // them and InitializeCosts is skipped.
        if (theProduct.Items != null && m_product.Items.Length > 0 && m_product.Items[0] != null)
        {
            m_lblCardCountInProduct.text = "x" + m_product.Items[0].Count;
            CardDefinition cardDef = GameSession.Products.FindItemDefinition(m_product.Items[0].ItemId) as CardDefinition;
            if (cardDef != null)
            {
                Card card = cardDef.Card.GetComponent<Card>();
                if (card != null)
                {
                    // Wraps the description 100 units narrower than the background's current
                    // width, e.g. a 531-wide background gives a line width of 431.
                    m_label.lineWidth = (int)m_bg.transform.localScale.x - 100;
                    m_label.text = card.Info.GetShortDescription();
                    m_sprite.atlas = card.Info.GetImageAtlas();
                    m_sprite.spriteName = card.Info.GetSpriteName();
                    m_sprite.enabled = true;
                }
            }

            InitializeCosts(m_product);
        }
    }

    public override void SetRealDimensions(float width, float height)
    {
        Vector3 v = new Vector3(width, height, 1);


        BoxCollider BoxCollider = gameObject.GetComponent<BoxCollider>(); ;
        BoxCollider.size = v;
        BoxCollider.center = new Vector2(v.x / 2f, -v.y / 2f);

        m_bg.transform.localScale = v;
        m_bg.spriteName = "Tile_" + ElementWidth + "x" + ElementHeight;

        if (m_sprite.enabled)
        {
            // Keeps the card art within 82% of the tile, e.g. a 531 by 360 tile limits it to about
            // 435 by 295.
            Util.FitSpriteToConstraints(m_sprite, m_bg.transform.localScale.x * .82f, m_bg.transform.localScale.y * .82f);
        }

        // The scroll background is made 10 units wider than the tile and keeps its own height.
        m_labelScrollBg.transform.localScale = new Vector3(v.x + 10, m_labelScrollBg.transform.localScale.y, 1);
    }

#region Metro Interactions
    /////////////////////////////////////////////////////////
    //  Button Hover Functions
    /////////////////////////////////////////////////////////

    public override void PerformSingleClick()
    {
        BuyClicked();
    }

    public override void PerformDoubleClick()
    {
        // The card is looked up from AssociatedItemId, not from Items, and is shown with the
        // player's owned count.
        InventoryItemDefinition itemDef = GameSession.Products.FindItemDefinition(m_product.AssociatedItemId);

        ObjectInfoProvider infoProvider = ObjectInfoProvider.GetInfoForCardDef(itemDef);

        if (infoProvider != null)
        {
            CardBackPanel cardBackPanel = Singleton<AobPanelManager>.Instance.CreateBackOfCard(infoProvider);
            CardDefinition cardDef = itemDef as CardDefinition;
            cardBackPanel.Initialize(CardBackPanel.InitLocation.StoreNoBuy, infoProvider, cardDef, GameSession.Profile.GetNumCardsInCollection(cardDef), null);
        }
        else
        {
            Debug.LogError("Associated item card has no info provider => " + m_product.AssociatedItemId);
        }
    }
#endregion

    public void BuyClicked()
    {
        // With both currencies priced, the player picks one and the selector is handed
        // SuccessfulPurchase as its completion callback; otherwise the purchase uses gems when
        // OriginalGemCost is positive, else gold, and passes no cancel action.
        if (m_product.GemCost > 0 && m_product.GoldCost > 0)
        {
            PurchaseCostTypeSelector purchaseCostTypeSelector = UI.CreatePromptAndShow(Singleton<AobPanelManager>.Instance.PanelPrefabs.PurchaseCostTypeSelector) as PurchaseCostTypeSelector;
            purchaseCostTypeSelector.InitializeWithProduct(m_product, SuccessfulPurchase);
        }
        else
        {
            // show the transaction with a loading indicator...
            GameSession.Purchase(m_product.ProductId, 1, m_product.OriginalGemCost > 0 ? VirtualCurrency.gem : VirtualCurrency.gold,
                result =>
                {
                    SuccessfulPurchase(result);
                },
                null);
        }
    }

    public void SuccessfulPurchase(BackendPurchaseResponse result)
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<SalebrationPanel>(
            Singleton<AobPanelManager>.Instance.PanelPrefabs.Salebration,
            panel => panel.InitializeWithPurchaseResult(result, SalebrationPanel.PurchaseType.Generic, true));
    }
}
