/*
 * Global targeter limited to tiles holding an occupant with a MineComponent.
 */
using System;
using UnityEngine;

namespace ActionTargeters
{
    [Serializable]
    public class MineSpawnTargeter : TileGlobal<BaseCard, MineSpawnFilter>
    {
    }

    [Serializable]
    public class MineSpawnFilter : TileFilters.TileContainingOccupantWithComponent<MineComponent>
    {

    }
}
