using UnityEngine;
using System;
 
using Random = System.Random;

/// <summary>
/// Adds units and cards to BaseDeck; the arrays start empty, not null.
/// </summary>
public class FactionExpansion : MonoBehaviour
{
    public FactionDefinition      BaseDeck;
    public GameObject[]           SpawnableUnits = new GameObject[0]; // Should be filled in on the FactionDB.
    public CardDefinition[]       CardDefinitions = new CardDefinition[0];
}
