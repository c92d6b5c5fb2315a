/*
 * Targets entities within range whose tile holds at least two occupants carrying ComponentType;
 * the range search comes from TileRanged_Entity.
 */
using System;
using UnityEngine;

namespace ActionTargeters
{
    [Serializable]
    public class ContainsAtLeastTwoComponentsOnTile_Entity<ComponentType> : TileRanged_Entity<TileFilters.ContainsAtLeastTwoOccupantsWithComponent<ComponentType>> where ComponentType : MonoBehaviour
    {
    }
}
