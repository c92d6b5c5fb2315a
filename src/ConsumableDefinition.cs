/*
 * Consumable item type that adds no fields to the inventory item base.
 */
using UnityEngine;

public class ConsumableDefinition : InventoryItemDefinition {
}
