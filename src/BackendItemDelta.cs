using System.Linq;
using UnityEngine;

/// <summary>
/// A wrapper around a BackendItem wher we want to hold onto a delta for some period of time in the client (i.e. loot awards prior to flush from server)
/// </summary>
/// <remarks>@see IEncodable, IDecodable, IValidatable</remarks>
public class BackendItemDelta : BackendItem, IValidatable
{
    public BackendItemDelta()
    {
    }

    private BackendItemDelta(ItemId itemId, int count)
        : base(itemId, count)
    {
    }

#region IValidatable

    /// <summary>
    /// <see cref="IValidatable.Valid"/>
    /// </summary>
    bool IValidatable.Valid()
    {
        // Unlike BackendItem, a negative Count is allowed, as a delta can take away.
        bool valid = null != ItemId;

        return valid;
    }
#endregion // IValidatable

    /// <summary>
    /// Produces a copy of the item delta
    /// </summary>
    public new BackendItemDelta Clone()
    {
        // Returns the delta type; the base Clone would give a plain BackendItem.
        var clone = new BackendItemDelta(this.ItemId, Count);
        return clone;
    }
}
