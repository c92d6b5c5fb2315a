/*
 * Holds the purchase restrictions decoded for a product. Decode builds one restriction per
 * recognised section key, and Init hands the product to each restriction. MeetsRestrictions then
 * tests them all against the current session's backend profile and reports the ones that failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductRestrictions : IValidatable, IDecodable, IVersioned
{
    public ProductRestrictions()
    {}

    bool IValidatable.Valid()
    {
        // Always valid, whatever restrictions were decoded.
        return true;
    }

    protected List<IProductRestriction> m_productRestrictions = new List<IProductRestriction>();
    protected BackendProduct m_associatedProduct;

    public IEnumerable<IProductRestriction> Restrictions { get { return m_productRestrictions; } }

    public void AddRestrictions(IEnumerable<IProductRestriction> productRestrictions)
    {
        foreach(IProductRestriction restriction in productRestrictions)
        {
            if(!Restrictions.Contains(restriction))
            {
                // Clones are stored, so Init on this list does not alter the caller's instances.
                m_productRestrictions.Add(restriction.Clone());
            }
        }
    }

    public bool HasRestriction(IProductRestriction testRestriction)
    {
        foreach(var curRestriction in Restrictions)
        {
            // Equality here is by message text only, so two restrictions of the same class with
            // different parameters match.
            if(testRestriction.GetPrettyPrintString() == curRestriction.GetPrettyPrintString()) { return true; }
        }

        return false;
    }

    public void Init(BackendProduct associatedProduct)
    {
        m_associatedProduct = associatedProduct;
        foreach(var restriction in m_productRestrictions)
        {
            restriction.Init(associatedProduct);
        }
    }

    public bool MeetsRestrictions(out IEnumerable<IProductRestriction> unmetRestrictions)
    {
        var unmetRestrictionList = new List<IProductRestriction>();
        // Despite its name, this flag means a session profile with backend data is loaded. Without
        // one, nothing is evaluated.
        var anyRestrictions = GameSession.Profile != null && GameSession.Profile.Backend != null;
        if(anyRestrictions)
        {
            foreach(var restriction in m_productRestrictions)
            {
                if(!restriction.MeetsRestriction(GameSession.Profile.Backend))
                {
                    unmetRestrictionList.Add(restriction);
                }
            }
        }

        unmetRestrictions = unmetRestrictionList;
        // With no profile the result is false even when the list is empty. With a profile and no
        // restrictions it is true.
        return anyRestrictions && !unmetRestrictions.Any();
    }

    public void Decode(NetworkDecoder decoder)
	{
        IEnumerable<string> restrictionKeys;
        // Unknown keys are ignored. A null has_item array adds nothing. Each call appends to the
        // existing list rather than replacing it.
        restrictionKeys = decoder.GetSectionKeys();
        foreach (string restrictionKey in restrictionKeys)
        {
            switch(restrictionKey)
            {
                case "account_age":
                        var accountAge = decoder.ReadString(restrictionKey);
                        m_productRestrictions.Add(new AccountAgeRestriction(accountAge));
                        break;
                case "has_item":
                        var itemRestriction = decoder.ReadArray<BackendItem>(restrictionKey);
                        if(itemRestriction != null)
                        {
                            m_productRestrictions.Add(new HasItemRestriction(itemRestriction));
                        }
                        break;
                case "room_in_stack":
                        var requireRoom = decoder.ReadBool(restrictionKey);
                        m_productRestrictions.Add(new RoomInStackRestriction(requireRoom));
                        break;
                case "today":
                        var timeGate = decoder.ReadString(restrictionKey);
                        m_productRestrictions.Add(new TodayRestriction(timeGate));
                        break;
                default:
                        break;
            }
        }
    }

    public bool IsVersioned(out int version)
    {
        // Reports this object as unversioned.
        version = -1;
        return false;
    }
}
