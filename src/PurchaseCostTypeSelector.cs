/*
 * A modal that lets the player buy one backend product with either gems or gold.
 * InitializeWithProduct fills the count, name and cost labels and the icon from the product's
 * first item. It hides any currency button whose cost is not positive, and stores the product and
 * the caller's callback in fields. PurchaseClicked, wired to the buttons, reads those fields, so
 * InitializeWithProduct has to run before it. It closes the modal, requests a quantity of 1 in the
 * chosen currency and hands the backend response to the stored callback.
 */
using UnityEngine;

public class PurchaseCostTypeSelector : ModalPrompt
{
    [SerializeField]
    private UILabel m_lblCardCountInProduct;
    [SerializeField]
    private UILabel m_lblGemCost;
    [SerializeField]
    private UILabel m_lblGoldCost;
    [SerializeField]
    private UISprite m_bg;
    [SerializeField]
    private UISprite m_sprite;
    [SerializeField]
    private UILabel m_label;

    [SerializeField]
    private GameObject GoldButton;
    [SerializeField]
    private GameObject GemButton;

    private BackendProduct product;
    private System.Action<BackendPurchaseResponse> m_purchaseSuccessCallback;

    public void InitializeWithProduct(BackendProduct theProduct, System.Action<BackendPurchaseResponse> purchaseSuccessCallback)
    {
        // Used for fitting
        Vector2 privateBgScale = m_sprite.transform.localScale;
        // The sprite's scale was captured above, before any fitting in this method, so the card
        // icon is fitted to the sprite's starting size rather than to a size left by an earlier
        // fit.
        product = theProduct;
        m_purchaseSuccessCallback = purchaseSuccessCallback;

        // Only the first item is shown. A null or empty Items array, or a null first entry, leaves
        // the count label and card icon as they were.
        if (product.Items != null &&
            product.Items.Length > 0 &&
            product.Items[0] != null)
        {

            m_lblCardCountInProduct.text = "x" + product.Items[0].Count;
            // The `as` cast yields null when the definition is not a CardDefinition, which skips
            // all icon setup.
            CardDefinition card = GameSession.Products.FindItemDefinition(product.Items[0].ItemId) as CardDefinition;
            if (card != null)
            {
                Card cardObject = card.Card.GetComponent<Card>();
                if (cardObject != null)
                {
                    // The name label wraps at the background width minus 100; a 600-wide
                    // background gives a 500-wide line.
                    m_label.lineWidth = (int)m_bg.transform.localScale.x - 100;
                    m_sprite.atlas = cardObject.Info.GetImageAtlas();
                    m_sprite.spriteName = cardObject.Info.GetSpriteName();
                    m_sprite.enabled = true;                    
                }

                // The fit runs even when the card prefab has no Card component, so the sprite is
                // still constrained.
                Util.FitSpriteToConstraints(m_sprite, privateBgScale.x, privateBgScale.y);
            }
        }

        m_label.text = LocalizationManager.Instance.GetString(product.Name);

        // Chance products replace the sprite name and fit to 75% of the background; a 400 by 300
        // background gives a 300 by 225 box.
        if (theProduct.Type == BackendProduct.ProductType.Chance)
        {
            m_sprite.spriteName = "Store_Icon_Chance";
			Util.FitSpriteToConstraints(m_sprite, m_bg.transform.localScale.x * 0.75f, m_bg.transform.localScale.y * 0.75f);
        }

        m_lblGemCost.text = product.GemCost.ToString();
        m_lblGoldCost.text = product.GoldCost.ToString();

        // A cost of zero or below hides that currency's button; a product with both costs at or
        // below zero shows neither.
        if(product.GemCost <= 0)
        {
            GemButton.SetActive(false);
        }

        if(product.GoldCost <= 0)
        {
            GoldButton.SetActive(false);
        }
    }

    public void PurchaseClicked(bool useGems)
    {
        // The modal closes before the request goes out. The last argument to Purchase is passed as
        // null.
        this.Close();
        GameSession.Purchase(product.ProductId, 1, useGems ? VirtualCurrency.gem : VirtualCurrency.gold,
            (BackendPurchaseResponse result) =>
            {
                // Whatever response GameSession hands to this delegate is forwarded to the stored
                // callback as is.
                m_purchaseSuccessCallback(result);
            }, null);
    }

    public void CloseClicked()
    {
        Close();
    }
}
