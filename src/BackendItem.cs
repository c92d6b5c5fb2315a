using System;
using UnityEngine;

/// <summary>
/// Used throughout the code to encapsulate a collection of virtual products
/// </summary>
/// <remarks>@see IEncodable, IDecodable, IValidatable</remarks>
public class BackendItem : IEncodable, IValidatable, IDecodable, IVersioned
{
#region Public Fields

    public ItemId ItemId;
    ///<summary>
    /// The amount of the item
    /// </summary>
    public int Count;
	
#endregion Public Fields
	
#region Public Methods
	
    public BackendItem()
	{
	}

    /// <summary>
    /// Constructor
    /// </summary>
    public BackendItem(ItemId id, int count)
    {
        this.ItemId = id;
        Count = count;
    }

#endregion Public Methods
	
#region IValidatable

    /// <summary>
    /// <see cref="IValidatable.Valid"/>
    /// </summary>
    bool IValidatable.Valid()
    {
        // A count of zero passes; a negative count or null ID fails.
        bool valid = 0 <= Count &&
                     null != ItemId;
        Debug.Assert(valid);
        return valid;
    }

#endregion // IValidatable
	
#region IDecodable
	
	/// <summary>
    /// <see cref="IDecodable.Decode"/>
    /// </summary>
    public void Decode(NetworkDecoder decoder)
	{
        int version = decoder.ReadVersion();

        // Both branches read the same fields, so every version is decoded alike.
        if(version == 1 || version == -1)
        {
            ItemId = new ItemId(decoder.ReadString("item_id"));
            Count = decoder.ReadInt("count");
        }
        else
        {
            ItemId = new ItemId(decoder.ReadString("item_id"));
            Count = decoder.ReadInt("count");
        }
	}
	
#endregion
	
#region IEncodable
    /// <summary>
    /// <see cref="IEncodable.Encode"/>
    /// </summary>
    public void Encode(NetworkEncoder encoder)
	{
		encoder.Write("count", Count);
        encoder.Write("item_id", ItemId.ToString());
	}
	
#endregion
	
#region IVersioned
	
	public bool IsVersioned(out int version)
	{
        version = -1;
        return false;
	}
	
#endregion
    public BackendItem Clone()
    {
        var clone = new BackendItem(this.ItemId, Count);
        return clone;
    }

    public static BackendItemType GetItemTypeFromId(ItemId id)
    {
        BackendItemType type = BackendItemType.Unknown;

        if (null != id)
        {
            // Only the part before the first dot names the type, e.g. "pack.x" gives Pack; an ID
            // without a dot is Unknown.
            string[] split = id.ToString().Split('.');
            if (1 < split.Length)
            {
                MathUtil.Enum.TryParse(split[0], true, out type);
            }
        }

        return type;
    }

    /// <summary>
    /// Attempts to parse the item's id to find out what type of item it is
    /// </summary>
    public BackendItemType GetItemType()
    {
        return GetItemTypeFromId(this.ItemId);
    }
}
