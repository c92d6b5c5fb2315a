using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class holds all the information about a Faction relevant in a game.
/// 
/// It uses the Faction definition and then contains the additional data of which Factions are played in a game.
/// </summary>
public class FactionInstance
{
    /// <summary>
    /// Constructor, copies the spawnable units and cards of the faction definition
    /// </summary>
    /// <param name="definition"></param>
    public FactionInstance(FactionDefinition definition)
    {
        m_factionDefinitionPrefab = definition;

        // The faction definition's lists are copied, so expansions added later extend only this
        // instance and never the shared definition.
        m_spawnableUnits.AddRange(m_factionDefinitionPrefab.SpawnableUnits);
        m_cards.AddRange(m_factionDefinitionPrefab.CardDefinitions);

    }

    /// <summary>
    /// Returns the deck atlast for this faction
    /// </summary>
    public UIAtlas DeckAtlas
    {
        get
        {
            return m_factionDefinitionPrefab.DeckAtlas;
        }
    }

    /// <summary>
    /// Adds an expansion to the faction
    /// </summary>
    /// <param name="expansion">Expansion to add.</param>
    public void AddExpansion( FactionExpansion expansion)
    {
        // Expansion entries are appended after the base entries, so existing spawnable indices
        // stay stable; adding the same expansion twice duplicates its units and cards.
        m_spawnableUnits.AddRange(expansion.SpawnableUnits);
        m_cards.AddRange(expansion.CardDefinitions);
    }
        
    /// <summary>
    /// Gets the hand size.
    /// </summary>
    /// <value>The size of the hand.</value>
    public int HandSize
    {
        get
        {
            return m_factionDefinitionPrefab.HandSize;
        }
    }

    /// <summary>
    /// Display name from the faction def
    /// </summary>
    /// <value>The name of the display.</value>
    public string DisplayName
    {
        get
        {
            return m_factionDefinitionPrefab.DisplayName;
        }
    }

    /// <summary>
    /// Item id of the faction.
    /// </summary>
    /// <value>The item id.</value>
    public string ItemId
    {
        get
        {
            return m_factionDefinitionPrefab.ItemId;
        }
    }
    /// <summary>
    /// Gets the cards.
    /// </summary>
    /// <value>The cards.</value>
    public IEnumerable<CardDefinition> Cards
    {
        get
        {
            return m_cards;
        }
    }

    /// <summary>
    /// Gets the index of the spawnable uniht with the specified prefab.
    /// </summary>
    /// <returns>The spawnable index for prefab.</returns>
    /// <param name="prefab">Prefab.</param>
    public int GetSpawnableIndexForPrefab(GameObject prefab)
    {
        // -1 is returned both for a null prefab and for a prefab not in the list.
        var spawnableIndex = -1;
        if (prefab != null)
        {
            // IndexOf returns the first match, so a unit listed twice always maps to its lowest
            // index.
            spawnableIndex = m_spawnableUnits.IndexOf(prefab);
        }
        return spawnableIndex;
    }

    /// <summary>
    /// Gets the prefab from the index of the spawnable unit.
    /// </summary>
    /// <returns>The prefab from spawnable index.</returns>
    /// <param name="spawnableIndex">Spawnable index.</param>
    public GameObject GetPrefabFromSpawnableIndex( int spawnableIndex)
    {
        // An index out of range, including -1, yields null instead of throwing.
        var prefab = m_spawnableUnits.ElementAtOrDefault(spawnableIndex);
        return prefab;
    }

    /// <summary>
    /// Retrieves a cards definition object from its prefab item id
    /// </summary>
    /// <param name="itemId"></param>
    public CardDefinition GetCardDefinitionFromId( ItemId itemId)
    {
        // Returns the first card whose id matches, or null when none does.
        var cardDefinition = m_cards.FirstOrDefault( def =>
            itemId == new ItemId(def.ItemId)
        );

        return cardDefinition;
    }

    /// <summary>
    /// Gets the spawnable unit for a specified id.
    /// </summary>
    /// <returns>The spawnable unit prefab with the specified id.</returns>
    /// <param name="id">Id.</param>
    public GameObject GetSpawnableUnitFromId( ItemId id)
    {
        // An unknown id gives a null card, so the next line throws a NullReferenceException rather
        // than the exception below.
        var card = GetCardDefinitionFromId(id);
        var spawnBase = card.Card.GetComponent<SpawnShip>();
        if( spawnBase == null)
        {
            throw new System.Exception( string.Format("Cannot find spawnable unit for unknown product id: {0}", id.ToString()));
        }
        return spawnBase.ActionCreator.Ship;
    }

    /// <summary>
    /// Finds the matching card definition.
    /// </summary>
    /// <returns>The matching card definition.</returns>
    /// <param name="spawnableIndex">Spawnable index.</param>
    internal CardDefinition FindMatchingCardDefinition(int spawnableIndex)
    {
        GameObject spawnableUnitPrefab = this.m_spawnableUnits.ElementAtOrDefault(spawnableIndex);

        return FindMatchingCardDefinition(spawnableUnitPrefab);
    }


    /// <summary>
    /// Finds the matching card definition from the spawnable unit prefab.
    /// </summary>
    /// <returns>The matching card definition.</returns>
    /// <param name="spawnableUnitPrefab">Spawnable unit prefab.</param>
    private CardDefinition FindMatchingCardDefinition(GameObject spawnableUnitPrefab)
    {
        // Returns null for a null prefab, and when no card spawns that prefab through a SpawnShip
        // action creator.
        CardDefinition ret = null;
        if (spawnableUnitPrefab != null)
        {
            foreach (var cardDefinition in m_cards)
            {
                var spawnBase = cardDefinition.Card.GetComponent<SpawnShip>();
                if (spawnBase != null)
                {
                    if (spawnBase.ActionCreator != null && spawnBase.ActionCreator.Ship == spawnableUnitPrefab)
                    {
                        ret = cardDefinition;
                        break;
                    }
                }
            }
        }
        return ret;
    } 
        
    private readonly FactionDefinition m_factionDefinitionPrefab;
    private List<GameObject> m_spawnableUnits = new List<GameObject>();
    private List<CardDefinition> m_cards = new List<CardDefinition>();
}
