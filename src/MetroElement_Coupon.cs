/*
 * Store tile for a coupon product that opens the coupon code redemption flow on any click. Its
 * artwork comes from the frontend atlas when a sprite named after the product id exists. Otherwise
 * both image components are hidden and a coroutine fetches a PNG named after the product id, from
 * file first and then online. The fetched image is shown in a texture component scaled to the tile
 * background.
 */
using System;
using UnityEngine;

// Store view layout containers
public class MetroElement_Coupon : MetroElement
{

    [SerializeField]
    UITexture m_couponImage;

    Texture m_couponTexture;

    BackendProduct m_product;

#region Web Image Load
    System.Collections.IEnumerator DoWebCouponImageLoad(string productID)
    {
        // A texture already held from an earlier load is reused without fetching again.
        if(m_couponTexture == null)
        {
            bool done = false;
            var textureUrl = string.Format("{0}{1}.png", OnlineDefines.GetUri(), productID);

            StartCoroutine(ImageCache.Instance.GetImageAsync("coupon", textureUrl, null,
                ImageCache.LoadType.FileThenOnline,
                null,
                gottenTexture =>
                {
                    done = true;
                    // The callback can arrive after this component is destroyed; a destroyed Unity
                    // object compares equal to null, so the texture is then dropped.
                    if(this == null)
                        return;
                    if (gameObject != null)
                        m_couponTexture = gottenTexture;
                }));

            // Polls once per frame until the callback sets done; if the callback is never invoked,
            // this coroutine keeps waiting.
            while (!done)
                yield return new WaitForEndOfFrame();
        }

        if (m_couponTexture != null)
        {
            m_couponImage.enabled = true;
            m_couponImage.mainTexture = m_couponTexture;
            m_couponImage.color = Color.white;
            // The texture is matched to the background scale before MakePixelPerfect runs.
            m_couponImage.transform.localScale = m_bg.transform.localScale;
            m_couponImage.MakePixelPerfect();
        }
    }
#endregion

    public override void InitializeWithProduct(BackendStoreElement backendStoreElement, BackendProduct theProduct, Action<string> singleClick, Action<string> doubleClick)
    {
        m_product = theProduct;

        SetCallbacks(singleClick, doubleClick);

        // The label's prefab text serves as the localization key and is replaced by its
        // translation.
        m_label.text = LocalizationManager.Instance.GetString(m_label.text);

        // Use the atlas sprite if there is one, otherwise load the image from the web
        if (FrontendAtlasReference.GetSprite(m_product.ProductId.ToString()) != null)
        {
            m_sprite.spriteName = m_product.ProductId.ToString();
        }
        else
        {
            m_couponImage.enabled = false;
            m_sprite.enabled = false;
            StartCoroutine(DoWebCouponImageLoad(m_product.ProductId.ToString()));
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
            Util.FitSpriteToConstraints(m_sprite, m_bg.transform.localScale.x, m_bg.transform.localScale.y);

        }

    }

#region Button Hover Functions

    public override void PerformSingleClick()
    {
        PerformDoubleClick();
    }

    public override void PerformDoubleClick()
    {
        CouponClicked();
    }
#endregion

    public void CouponClicked()
    {
        // online flow
        Singleton<AobPanelManager>.Instance.CreateAndPushOnlineFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.CouponCodeRedeem);
    }
}
