using UnityEngine;

public class LootTableDefinition : InventoryItemDefinition {

	public enum LootTableType {
		/// <summary>
		/// Treated as the default for new loot tables.
		/// </summary>
		Unknown=0,  // (purchases aren't tied to game activity)
		RandomBooster,  // purchased with in-game currency
		TreasureChest,  // reward for playing game

		Count
	}
	public Texture Image;		// an image to show under a title e.g. for a treasure chest

	public LootTableType Type = LootTableType.Unknown;
}	
