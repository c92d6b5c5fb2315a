/*
 * Store tile for a real-money currency pack bought through the Play Store. InitializeWithProduct
 * records the backend product, shows its item count and picks artwork from the atlas or a web
 * image. SetPlayStoreProduct separately supplies the SKU whose description, price string and id
 * drive the purchase. Any click runs BuyClicked, which buys the SKU through the product service
 * and either shows the celebration panel or reports failures in alerts. When an earlier in-app
 * purchase is flagged as failed, the purchase is handed to a recovery coroutine instead of running
 * at once.
 */
using System;
using System.Collections;
using UnityEngine;

// Store view layout containers
public class MetroElement_Currency : MetroElement
{
    [SerializeField]
    UILabel m_lblItemCountInProduct;

    [SerializeField]
    UILabel m_lblSymbol;

    [SerializeField]
    UILabel m_lblPrice;

    [SerializeField]
    UILabel m_lblDescription;

    [SerializeField]
    UITexture m_gemImage;

    Texture m_gemTexture;

    BackendProduct m_product;
    /// <summary>
    /// Set only by SetPlayStoreProduct; BuyClicked reads its productId, so that call must come
    /// before a click.
    /// </summary>
    GoogleSkuInfo m_playStoreProduct;

#region Web Image Load
    /// <summary>
    /// Same load flow as the coupon tile but under the store cache category; a texture already
    /// loaded is reused.
    /// </summary>
    IEnumerator DoWebGemImageLoad(string productID)
    {
        if (m_gemTexture == null)
        {
            bool done = false;
            var textureUrl = string.Format("{0}{1}.png", OnlineDefines.GetUri(), productID);
            StartCoroutine(ImageCache.Instance.GetImageAsync("store", textureUrl, null,
                ImageCache.LoadType.FileThenOnline,
                null,
                gottenTexture =>
                {
                    done = true;
                    // Guards against the component having been destroyed while the download ran.
                    if (this == null)
                        return;
                    if (gameObject != null)
                        m_gemTexture = gottenTexture;
                }));

            while (!done)
                yield return new WaitForEndOfFrame();
        }
        if (m_gemTexture != null)
        {
            m_gemImage.enabled = true;
            m_gemImage.mainTexture = m_gemTexture;
            m_gemImage.color = Color.white;
            m_gemImage.transform.localScale = m_bg.transform.localScale;
            m_gemImage.MakePixelPerfect();
        }
    }
#endregion
    
    public override void InitializeWithProduct(BackendStoreElement backendStoreElement, BackendProduct theProduct, Action<string> singleClick, Action<string> doubleClick)
    {
        m_product = theProduct;

        SetCallbacks(singleClick, doubleClick);

        // The count label shows the first item's quantity, e.g. a count of 500 becomes x500.
        if (m_product.Items.Length > 0 && m_product.Items[0] != null)
        {
            m_lblItemCountInProduct.text = "x" + m_product.Items[0].Count;
        }

        // Use the atlas sprite if there is one, otherwise load the image from the web
        if (FrontendAtlasReference.GetSprite(m_product.ProductId.ToString()) != null)
        {
            m_sprite.spriteName = m_product.ProductId.ToString();
        }
        else
        {
            m_gemImage.enabled = false;
            m_sprite.enabled = false;
            StartCoroutine(DoWebGemImageLoad(m_product.ProductId.ToString()));
        }
    }

    public void SetPlayStoreProduct(GoogleSkuInfo sku)
    {
        m_playStoreProduct = sku;
        // The SKU description is shortened with ellipses to fit the label.
        Util.TruncateWithEllipses(m_lblDescription, sku.description);

        // No currency symbol since price string includes it
        m_lblSymbol.text = string.Empty;
        m_lblPrice.text = sku.price;
    }

    public override void SetRealDimensions(float width, float height)
    {
        Vector3 v = new Vector3(width, height, 1);
        BoxCollider BoxCollider = gameObject.GetComponent<BoxCollider>(); ;
        BoxCollider.size = v;
        BoxCollider.center = new Vector2(v.x / 2f, -v.y / 2f);

        m_bg.transform.localScale = v;
        m_bg.spriteName = "Tile_" + ElementWidth + "x" + ElementHeight;
        // Unlike the card and coupon tiles, this fits the sprite even when it was disabled for a
        // web image.
        Util.FitSpriteToConstraints(m_sprite, m_bg.transform.localScale.x, m_bg.transform.localScale.y);
    }

#region Button Hover Functions
    /////////////////////////////////////////////////////////
    //  Button Hover Functions
    /////////////////////////////////////////////////////////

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
        // This for play store purchases
            Action purchaseAction = () =>
                {
                    // The Play Store SKU id, not the backend product id, is what gets purchased.
                    ProductId googleItemId = new ProductId(m_playStoreProduct.productId);

                    // show the transaction with a loading indicator...
                    GameSession.Products.Purchase(googleItemId, 1, VirtualCurrency.gold,
                        result =>
                        {
                            // Backend errors end here with no alert; a cancelled purchase also
                            // stays silent.
                            if (result.Error != BackendError.None)
                                return;

                            if (result.PurchaseError == PurchaseError.None)
                            {
                                SuccessfulPurchase(result);
                            }
                            else if (result.PurchaseError != PurchaseError.Cancelled)
                            {
                                // Unredeemed receipts get a message promising processing at next
                                // login; every other failure says no money was charged.
                                if (result.PurchaseError == PurchaseError.ReceiptUnredeemed)
                                {
                                    UI.Alert("Arrgh!", "There was a problem processing your transaction. It should be processed the next time you log in.", null);
                                }
                                else
                                {
                                    UI.Alert("Arrgh!", "There was a problem processing your transaction. No money was charged.", null);
                                }
                            }
                        },
                        "T_STORE_PURCHASING_LOADING");
                };

            // A recorded purchase failure goes through recovery first, on a coroutine run by
            // CoroutineKeeper, which receives the purchase as an action rather than this tile
            // running it.
            if (InAppPurchaseFailureHelper.GetInAppPurchaseFailureState() == true)
            {
                CoroutineKeeper.Instance().StartCoroutine(InAppPurchaseFailureHelper.RecoverFailedIAP(purchaseAction));
            }
            else
            {
                purchaseAction();
            }
    }

    public void SuccessfulPurchase(BackendPurchaseResponse result)
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushFlow<SalebrationPanel>(
            Singleton<AobPanelManager>.Instance.PanelPrefabs.Salebration,
            panel => panel.InitializeWithPurchaseResult(result, SalebrationPanel.PurchaseType.Generic, true) );
    }
}
