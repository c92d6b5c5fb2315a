/*
 * Blocks a purchase when the player already holds an item the product grants and the combined
 * amount would exceed the stack cap. Init records each granted item that has a definition, with
 * its count and a cap fixed at 1. Until Init runs, ItemCounts is empty and the restriction always
 * passes. When RequireRoom is false it always passes.
 */
using System.Collections.Generic;
using UnityEngine;

internal class RoomInStackRestriction : IProductRestriction
{
    private bool RequireRoom = false;
    public struct CountAndStackCap
    {
        public int Count;
        public int StackCap;
    }

	/// <summary>
	/// Keyed by item id. If a product lists the same id twice, the later entry overwrites the
	/// earlier one.
	/// </summary>
	private Dictionary<ItemId, CountAndStackCap> ItemCounts = new Dictionary<ItemId, CountAndStackCap>();

    //Specifying Whether room is required or save when
    //We Don't have room could affect whether this restriction will work.
    public RoomInStackRestriction(bool requireRoom)
    {
        RequireRoom = requireRoom;
    }

    void IProductRestriction.Init(BackendProduct associatedProduct)
    {
        m_associatedProduct = associatedProduct;
        if (associatedProduct.Items != null)
        {
            foreach (var item in associatedProduct.Items)
            {
                var itemDefinition = GameSession.Products.FindItemDefinition(item.ItemId);
                if (itemDefinition != null)
                {
                    var countStack = new CountAndStackCap();
                    countStack.Count = item.Count;
                    countStack.StackCap = 1;
                    // With StackCap 1, granting 1 of an item the player already owns 1 of gives 1
                    // >= 2, which fails.
                    ItemCounts[item.ItemId] = countStack;
                }
            }
        }
    }

    protected BackendProduct m_associatedProduct;
    bool IProductRestriction.MeetsRestriction(BackendPublicProfile profile)
    {
        bool meetsRestriction = true;

        if (RequireRoom)
        {
            foreach (var pair in ItemCounts)
            {
                BackendItem playerItem;
                // Items the player does not own are skipped, so they pass however large the
                // granted count is.
                if (profile.Inventory.TryGetValue(pair.Key, out playerItem))
                {
                    meetsRestriction = (pair.Value.StackCap >= (playerItem.Count + pair.Value.Count));
                }
                // Stops at the first item without room. meetsRestriction is reassigned on each
                // owned item, so only a failure is kept.
                if (!meetsRestriction)
                {
                    break;
                }
            }
        }
        return meetsRestriction;
    }

    IProductRestriction IProductRestriction.Clone()
    {
        // Unlike the base restrictions, this builds a fresh dictionary so the clone's counts are
        // independent of the original.
        var cloned = new RoomInStackRestriction(RequireRoom);
        cloned.m_associatedProduct = m_associatedProduct;
        cloned.ItemCounts = new Dictionary<ItemId, CountAndStackCap>();
        foreach (var item in ItemCounts)
        {
            cloned.ItemCounts[item.Key] = new CountAndStackCap { Count = item.Value.Count, StackCap = item.Value.StackCap };
        }

        return cloned;
    }

    string IProductRestriction.GetPrettyPrintString()
    {
        return "You already have too many of that item!";
    }
}
