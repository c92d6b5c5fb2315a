using UnityEngine;

// Simple base class with name and description.
public class InventoryItemDefinition : MonoBehaviour
{
	public string DisplayName;
	public string Description;
	public string ItemId;
    
    /// <summary>
    /// Wraps the serialized string in a fresh ItemId on every read, so callers compare by value
    /// rather than by reference.
    /// </summary>
    public ItemId Id
    {
        get { return new ItemId(ItemId); }
    }
}
