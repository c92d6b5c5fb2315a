using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Recipe
{ 
	public Recipe(ProductId productId, BackendRecipe backendRecipe, ProductManager prodManager)
	{
        m_resultantProductId = productId;
        m_resultantItemId = new ItemId(backendRecipe.ResultantItemId);
        m_hasDistribution = backendRecipe.Distribution;
        m_customValue = backendRecipe.CustomValue;
        // Sorting the cards makes the recipe hash independent of card order.
        m_cards = (from key in backendRecipe.Cards
                  orderby key
                  select key).ToList();

        foreach (string itemIdStr in m_cards)
        {
            if (!String.IsNullOrEmpty(itemIdStr))
            {
                ItemId itemId = new ItemId(itemIdStr);
                int recipeGoldCost = prodManager.GetRecipeGoldCost(itemId);
                // Gold cost is the highest cost among the cards, not the sum. Null or empty card
                // ids are skipped.
                m_goldCost = m_goldCost < recipeGoldCost ? recipeGoldCost : m_goldCost;
            }
        }
        m_recipeHash = GenerateHashFromOrdered(m_cards);

        //Generates the set of all possible 2 card merge hashes.
        for (int i = 0; i < m_cards.Count; ++i)
        {
            for (int j = i + 1; j < m_cards.Count; ++j)
            {
                m_partialRecipeHashes.Add(GenerateHashFromOrdered((new[] { m_cards[i], m_cards[j] }).ToList()));
            }
        }
    }

    /// <summary>
    /// Sorts first so callers get the same key as RecipeHash for the same cards in any order. For
    /// example, {"b","a"} gives "a.b".
    /// </summary>
    public static string GenerateHash(List<string> values)
    {
        return GenerateHashFromOrdered((from key in values orderby key select key).ToList());
    }

    private static string GenerateHashFromOrdered(List<string> values)
    {
        // Aggregate without a seed throws on an empty list. A single card yields just that card
        // id.
        return values.Aggregate((accumulator, item) => string.Format("{0}.{1}", accumulator, item));
    }

    //Public accessors.
    public ProductId ResultantProductId { get { return m_resultantProductId; } }
    public bool HasDistribution { get { return m_hasDistribution; } }
    public string CustomValue { get { return m_customValue; } }
    public string RecipeHash { get { return m_recipeHash; } }
    public ItemId ResultantItemId { get { return m_resultantItemId; } }
    public int GoldCost { get { return m_goldCost; } }
    public IEnumerable<string> Cards { get { return m_cards.AsEnumerable(); } }
    public IEnumerable<string> PartialRecipeHashes { get { return m_partialRecipeHashes.AsEnumerable(); } }
    
    //Class members.
    private string m_recipeHash;
    private ProductId m_resultantProductId;
    private ItemId m_resultantItemId; //Card we get if we do the merge.
    private List<string> m_cards = new List<string>(); //The cards we use to do the merge.
    private int m_goldCost;

    private bool m_hasDistribution;
    private string m_customValue;

    //Ideally we would just be able to store a Collection<ItemId> for this but c# doesn't support hashing a collection in a generic sense so it can't actually hash it properly for a dictionary.
    private List<string> m_partialRecipeHashes = new List<string>(); //Hashes of all double card recipes that we also need to hash the can't complete.
}
