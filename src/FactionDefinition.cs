using UnityEngine;

public class FactionDefinition : InventoryItemDefinition
{
    [SerializeField]
    UIAtlas m_deckAtlas;
    public UIAtlas DeckAtlas { get { return m_deckAtlas; } }

    /// <summary>
    /// The deck's cards and units; hand refills stop at HandSize.
    /// </summary>
    public GameObject[]     SpawnableUnits; // Should be filled in on the FactionDB.
	public CardDefinition[] CardDefinitions;
    public int              HandSize = 6;
}
