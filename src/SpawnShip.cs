using ActionCreators;
using ActionTargeters;
using UnityEngine;

/// <summary>
/// Card that spawns a ship on an open spawn tile.
/// </summary>
[AddComponentMenu("AgeOfBooty/Abilities/Cards/Spawn Card")]
public class SpawnShip : Ability<OpenSpawnTile_Card, SpawnShipActionCreator_Card, BaseCard, INoStatInfo, INoStatInfo>
{
    public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, System.Collections.Generic.HashSet<BaseTile> targetTiles)
    {
        if (otherAbility is RumjetAbility)//Sometimes the AI calculates that it will always spawn directly on it, so this is a little hack to get it to find that
        {
            return true;
        }

        var otherBehaviour = otherAbility as BaseBehaviour<BaseEntity>;
        if (otherBehaviour != null)
        {
            // Branches when the other ability's unit stands on the tile of the previous move.
            return otherBehaviour.m_base.Tile == previousMove.m_tile;
        }

        return false;
    }
}
