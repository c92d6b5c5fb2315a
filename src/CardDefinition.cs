using UnityEngine;

/// <summary>
/// CardDefinition is the super class for describing inventory item definition attributes in the Inspector. 
/// </summary>
public class CardDefinition : InventoryItemDefinition 
{
    /// <summary>
    /// The prefab spawned for this card.
    /// </summary>
    public GameObject Card;

    public int SpawnPriority;

    public int SpeedPriority;

    public int PowerPriority;
}
