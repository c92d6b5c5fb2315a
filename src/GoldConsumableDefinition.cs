using UnityEngine;
using System;

public class GoldConsumableDefinition : ConsumableDefinition {
    /** describes a gold purchase that the user can make.
     * Google needs product ids for IAP objects that exist in our backend, plus
     * we need to add some pricing and currency details.
     * Use the Quantity to say how much gold to add when it is purchased 
     */
    public float LocalizedPrice = 0f;
    public string CurrencySymbol = string.Empty;
    public string CurrencyCode = string.Empty;
    public string LocalizedFormattedPrice = string.Empty;

    // maps the string to an enumerated type
    internal ISOCurrency ISOCurrencyCode
    {
        get
        {
            ISOCurrency c = ISOCurrency.UNKNOWN;
            MathUtil.Enum.TryParse<ISOCurrency>( CurrencyCode, out c );
            return c;
        }
    }

    /// <summary>
    /// Returns null when no Gold product holds exactly this item, so callers must check before
    /// purchasing.
    /// </summary>
    public ProductId GetProductId()
    {
        BackendProduct product = GameSession.Products.FindProductBySingleItem( this.Id, BackendProduct.ProductType.Gold );
        return (product != null) ? product.ProductId : null;
    }
}	
