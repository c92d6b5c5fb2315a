/*
 * Store tile for a chance product: it shows the localized product name and description and the
 * artwork named by the store element, and buys on either click. Single and double clicks both lead
 * to BuyClicked. BuyClicked either opens a cost-type prompt when gem and gold costs are both set
 * or buys directly. A successful purchase pushes the celebration panel flagged as a chance
 * purchase.
 */
using System;
using UnityEngine;

// Store view layout containers
public class MetroElement_Chance : MetroElement
{

    [SerializeField]
    UILabel m_lblDescription;

    BackendProduct m_product;

    public override void InitializeWithProduct(BackendStoreElement backendStoreElement, BackendProduct theProduct, Action<string> singleClick, Action<string> doubleClick)
    {
        m_product = theProduct;

        InitializeCosts(m_product);

        SetCallbacks(singleClick, doubleClick);

        // The product name doubles as the localization key; the description key is the name with a
        // _DESCRIPTION suffix.
        m_label.text = LocalizationManager.Instance.GetString(theProduct.Name);

        // Set the chance's description
        m_lblDescription.text = LocalizationManager.Instance.GetString(theProduct.Name + "_DESCRIPTION");

        // Without a store element the sprite keeps the prefab's setting.
        if (backendStoreElement != null)
        {
            SetSpriteFromString(backendStoreElement.Image);
        }
    }

    public override void SetRealDimensions(float width, float height)
    {
        Vector3 v = new Vector3(width, height, 1);
        BoxCollider BoxCollider = gameObject.GetComponent<BoxCollider>(); ;
        BoxCollider.size = v;
        BoxCollider.center = new Vector2(v.x / 2f, -v.y / 2f);

        m_bg.transform.localScale = v;
        // The sprite name encodes the grid size, e.g. a 2 by 1 tile uses Tile_2x1.
        m_bg.spriteName = "Tile_" + ElementWidth + "x" + ElementHeight;
    }

#region Button Hover Functions
    public override void PerformSingleClick()
    {
        PerformDoubleClick();
    }

    public override void PerformDoubleClick()
    {
        BuyClicked();
    }
#endregion

    public void BuyClicked()
    {
        if (m_product.GemCost > 0 && m_product.GoldCost > 0)
        {
            PurchaseCostTypeSelector purchaseCostTypeSelector = UI.CreatePromptAndShow(Singleton<AobPanelManager>.Instance.PanelPrefabs.PurchaseCostTypeSelector) as PurchaseCostTypeSelector;
            purchaseCostTypeSelector.InitializeWithProduct(m_product, SuccessfulPurchase);
        }
        else
        {
            // During the store tutorial, cancelling the purchase reverts the panel flow; otherwise
            // no cancel action is passed.
            Action cancelAction = null;
            if (GameSession.DoesPlayerNeedStoreTutorial())
            {
                cancelAction = () => Singleton<AobPanelManager>.Instance.RevertFlow();
            }

            // show the transaction with a loading indicator...
            GameSession.Purchase(m_product.ProductId, 1, m_product.OriginalGemCost > 0 ? VirtualCurrency.gem : VirtualCurrency.gold,
                result =>
                {
                    SuccessfulPurchase(result);
                },
                cancelAction);
        }
    }

    public void SuccessfulPurchase(BackendPurchaseResponse result)
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<SalebrationPanel>(
            Singleton<AobPanelManager>.Instance.PanelPrefabs.Salebration,
            panel => panel.InitializeWithPurchaseResult(result, SalebrationPanel.PurchaseType.Chance, true));
    }
}
