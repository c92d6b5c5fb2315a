/*
 * Passes only if the player owns at least the required Count of every listed item. An empty
 * requirement list always passes.
 */
using UnityEngine;

internal class HasItemRestriction : IProductRestriction
{
    protected BackendItem[] m_requiredItems;

    public HasItemRestriction(BackendItem[] requiredItems)
    {
        m_requiredItems = requiredItems;
    }

    void IProductRestriction.Init(BackendProduct associatedProduct)
    {
        m_associatedProduct = associatedProduct;
    }

    protected BackendProduct m_associatedProduct;
    bool IProductRestriction.MeetsRestriction(BackendPublicProfile profile)
    {
        foreach(var req in m_requiredItems)
        {
            // Reads the inventory from GameSession.Profile rather than the profile argument. A
            // missing entry or a smaller count fails at once.
            if(!GameSession.Profile.Inventory.ContainsKey(req.ItemId) || GameSession.Profile.Inventory[req.ItemId].Count < req.Count)
            {
                return false;
            }
        }

        return true;
    }

    IProductRestriction IProductRestriction.Clone()
    {
        return this.MemberwiseClone() as IProductRestriction;
    }

    string IProductRestriction.GetPrettyPrintString()
    {
        return "You do not own all prerequisite items for purchasing this product!";
    }
}
