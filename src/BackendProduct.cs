using System;
using System.Collections.Generic;
using System.Linq;
using ValidationExtensions;

/// <summary>
/// A representation of a product that can be acquired via the backend
/// </summary>
/// <remarks>Unlike other networking elements in the backend, this one has stateful logic built into it that is
/// used to drive game and economy logic.  Each product/offer is defined by the server in the backend and accessed via the backend.  This class encapsualates
/// a product the user can select or acquire in the game.
/// Toplogically, each product is a collection of products that are bundled as a unit, with a given type that has some separate logic associated with it</remarks>
/// @see IValidatable, IDecodable
public class BackendProduct : IValidatable, IDecodable, IVersioned
{
    /// <summary>
    /// Defined by backend team
    /// </summary>
    public enum ProductType
    {
        Unknown   = 0,
        Pack      = 1,
        Chance    = 2,
        Avatar    = 3,
        LevelUp   = 4,
        Gold      = 5,
        Gems      = 6,
        Reward    = 7,
        Ship      = 8,
        Curse     = 9,
        Recipe    = 10,
        Campaign  = 11,
        Coupon    = 12
    };

    public enum Status
    {
        Active, Retired
    }

#region Public properties
    public ProductId ProductId = null;
    public ProductType Type; // numeric or string?  the backend doesn't define the numeric type, but backend/consumable_products_data.php links this to a 'type' which is a product_template, which has no definition for the numeric type.
    public string OldType = "_unknown_";
    public string Name = "_unknown_";
    public bool Purchasable;
    public Status ProductStatus;
    public bool OnSale = false; //"New", "Hot", "Sale", etc.
    public int GoldCost;
    public int GemCost;
    public int OriginalGoldCost; //used in limited-time deals, where we need to know the original costs
    public int OriginalGemCost;
    public HashSet<String> Tags;
    public bool InAppPurchase; //whether this can be purchased w/ IAP, like Unity IAPs ($.99 or whatever they are), which we don't actually care about.
    public readonly Dictionary<string, BackendItem[]> Costs = new Dictionary<string, BackendItem[]>();

    /// <summary>
    /// An set of items comprised in this product
    /// </summary>
    public BackendItem[] Items;

    public ItemId AssociatedItemId;

    public ProductRestrictions Restrictions;
    public CostId Cost;

    /// <summary>
    /// A map of scale factors that correspond to levels of the player.  These factors are mutiplied by each cost item count to produce the final cost of the item(s) for the player
    /// in possession of the product
    /// </summary>
    public Dictionary<string, float> CostMultipliers;

    /// <summary>
    /// A map of numeric factors that correspond to levels of the player.  These factors are added to corresponding item counts in 'Costs' to product the final cost of the item(s)
    /// for for the player in possession of the product
    /// </summary>
    public Dictionary<string, int> CostAdders;

    protected string[] RestrictionIds = null;
#endregion

#region Public methods

    public BackendProduct()
    {
    }

    bool IValidatable.Valid()
    {
        // Costs, tags and restrictions play no part in validity; a null Items array is handled by
        // IsValidList.
        bool valid = null != ProductId &&
                    !string.IsNullOrEmpty(OldType) &&
                    !string.IsNullOrEmpty(Name) &&
                    Items.IsValidList();

        return valid;
    }

    public BackendProduct Clone()
    {
        BackendProduct clone = new BackendProduct
        {
            Restrictions = Restrictions // make a copy; if this ever becomes non-monolithic we'll need to make one
        };

        clone.ProductId = ProductId;
        clone.Type = Type;
        clone.Purchasable = Purchasable;
        clone.OldType = OldType;
        clone.Name = Name;
        clone.ProductStatus = ProductStatus;
        clone.OnSale = OnSale;
        foreach (KeyValuePair<string, BackendItem[]> entry in Costs)
        {
            // Each cost array is new, but the BackendItem objects in it are shared with the
            // source.
            clone.Costs[entry.Key] = new BackendItem[entry.Value.Length];
            for (int index = 0; index < entry.Value.Length; index++)
            {
                clone.Costs[entry.Key][index] = Costs[entry.Key][index];
            }
        }
        clone.GoldCost = GoldCost;
        clone.GemCost = GemCost;
        clone.OriginalGoldCost = OriginalGoldCost;
        clone.OriginalGemCost = OriginalGemCost;
        if (null == Tags)
        {
            clone.Tags = null;
        }
        else
        {
            clone.Tags = new HashSet<string>(Tags);
        }
        clone.InAppPurchase = InAppPurchase;
        if (null == Items)
        {
            clone.Items = null;
        }
        else
        {
            clone.Items = new BackendItem[Items.Length];
            for (int index = 0; index < Items.Length; index++)
            {
                // Items are shared references, so changing an item's Count affects both copies.
                clone.Items[index] = Items[index];
            }
        }
        clone.AssociatedItemId = AssociatedItemId;
        clone.Restrictions = Restrictions;
        clone.Cost = Cost;
        clone.CostMultipliers = new Dictionary<string, float>();
        // Throws if CostMultipliers is null, so Clone needs Decode to have run first; the same
        // holds for CostAdders.
        foreach (KeyValuePair<string, float> entry in CostMultipliers)
        {
            clone.CostMultipliers[entry.Key] = entry.Value;
        }
        clone.CostAdders = new Dictionary<string, int>();
        foreach (KeyValuePair<string, int> entry in CostAdders)
        {
            clone.CostAdders[entry.Key] = entry.Value;
        }
        return clone;
    }

    internal int FindTransactionCost(VirtualCurrency currency)
    {
        return FindTransactionCost(currency.ToString(), new ItemId(currency));
    }

    private int FindTransactionCost(string transactionId, ItemId currency)
    {
        int costAmount = 0;
        BackendItem[] costItem;
        var goldItemId = new ItemId(VirtualCurrency.gold);
        var recipeItemId = new ItemId(VirtualCurrency.recipe);
        // A missing transaction yields 0, so 0 means both "free" and "not priced in this
        // currency".
        if (Costs.TryGetValue(transactionId, out costItem))
        {
            foreach (BackendItem item in costItem)
            {
                if (item.ItemId == currency)
                {
                    // When several items match, the last one wins rather than being summed.
                    costAmount = item.Count;
                }
                else if(item.ItemId == goldItemId && currency == recipeItemId) //backend returns 'gold' in some cases where this should be recipies
                {
                    costAmount = item.Count;
                }
                else
                {
                    // Ignore this item cost
                }

            }
        }

        return costAmount;
    }

#endregion

#region IDecodable
    /// <summary>
    /// <see cref="IDecodable.Decode"/>
    /// </summary>
    public void Decode(NetworkDecoder decoder)
    {
        ProductId = new ProductId(decoder.ReadString("id"));
        
        // An unknown or missing type leaves Type as it was, Unknown on a new product.
        MathUtil.Enum.TryParse(decoder.ReadString("product_type"), true, out Type);
        Name = decoder.ReadString("name");
        // OldType always mirrors Name after decoding.
        OldType = Name;
        InAppPurchase = decoder.ReadBool("iap");
        OnSale = false;
        ProductStatus = Status.Active;

        if (decoder.ReadSection("items"))
        {
            var itemKeys = decoder.GetSectionKeys();
            // Items keep the order of the section keys; each key is an item ID and its value the
            // count.
            Items = new BackendItem[itemKeys.Count()];
            for (int index = 0; index < itemKeys.Count(); ++index)
            {
                Items[index] = new BackendItem(new ItemId(itemKeys[index]), decoder.ReadInt(itemKeys[index]));
            }
            // Every opened section must be closed before reading later top-level fields.
            decoder.CloseSection();
        }

        var costId = decoder.ReadString("cost_id");
        if(!string.IsNullOrEmpty(costId))
            Cost = new CostId(decoder.ReadString("cost_id"));
        
        // Always replaced with an empty map so Clone and the cost lookups never meet a null.
        CostMultipliers = new Dictionary<string, float>();
        if (decoder.ReadSection("cost_multipliers"))
        {
            var keys = decoder.GetSectionKeys();
            foreach (string key in keys)
            {
                CostMultipliers[key] = decoder.ReadFloat(key);
            }
            decoder.CloseSection();
        }

        CostAdders = new Dictionary<string, int>();
        if (decoder.ReadSection("cost_adders"))
        {
            var keys = decoder.GetSectionKeys();
            foreach (string key in keys)
            {
                CostAdders[key] = decoder.ReadInt(key);
            }
            decoder.CloseSection();
        }

        Tags = new HashSet<string>();
        var tagsArray = decoder.ReadStringArray("tags");
        if (tagsArray != null)
        {
            Tags.UnionWith(tagsArray);
        }

        var associatedItemId = decoder.ReadString("associated_item_id");
        if(!string.IsNullOrEmpty(associatedItemId))
            AssociatedItemId = new ItemId(associatedItemId);

        //Restrictions
        RestrictionIds = decoder.ReadStringArray("restrictions");
    }

    /// <summary>
    /// Initializes the instance
    /// </summary>
    public void Init(Dictionary<string, ProductRestrictions> restrictions)
    {
        // Costs are derived from Costs at init time, so Init must run after Decode.
        SetupDefinedCosts();

        // A fresh restriction set each time, so calling Init again does not pile up restrictions.
        Restrictions = new ProductRestrictions();
        if (null != restrictions && null != RestrictionIds)
        {
            // Attach any/all restrictions listed
            foreach (string restriction in RestrictionIds)
            {
                ProductRestrictions productRestriction = null;
                // IDs with no matching definition are skipped silently.
                if (restrictions.TryGetValue(restriction, out productRestriction))
                {
                    Restrictions.AddRestrictions(productRestriction.Restrictions);
                }
            }
        }
		Restrictions.Init(this);
    }

    /// <summary>
    /// When the products are fetched, if the gold and gem costs are gone, preserve their costs here so we can display the original costs when they're on sale.
    /// Note it's likely that we don't get both gold and gem costs, and we need to use either one, which is why we have a double-check with recipe/gold.
    /// If we don't do this for even one product (the few that use both), we're in trouble.
    /// </summary>
	public void SetupOriginalCosts()
    {
        OriginalGemCost = FindTransactionCost(VirtualCurrency.gem);
        // Gold cost prefers the recipe price and falls back to gold only when that is 0.
        OriginalGoldCost = FindTransactionCost(VirtualCurrency.recipe);
        if (OriginalGoldCost == 0)
        {
            OriginalGoldCost = FindTransactionCost(VirtualCurrency.gold);
        }
    }

    public void SetupDefinedCosts()
    {
        GemCost = FindTransactionCost(VirtualCurrency.gem);
        GoldCost = FindTransactionCost(VirtualCurrency.recipe);
        if (GoldCost == 0)
        {
            GoldCost = FindTransactionCost(VirtualCurrency.gold);
        }
    }
#endregion

#region IVersioned
    public bool IsVersioned(out int version)
    {
        version = -1;
        return false;
    }
#endregion
}
