/*
 * Card ability that spawns a ship near a unit, with a fixed AI score of -125. It branches when the
 * ship spawned by the previous move owns the other ability, and then targets every victory point
 * tile and its neighbours.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

public class OutriderAbility : Ability<ProximityToUnity_Card, SpawnShipActionCreator_Card, BaseCard, INoStatInfo, INoStatInfo>
{
    public override float GetAIBonusPoints(PossibleMove possibleMove)
    {
        return -125f;
    }

    public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, System.Collections.Generic.HashSet<BaseTile> targetTiles)
    {
        GameActionSpawn spawnAction = null;
        // The callback accepts every spawn it is given.
        GameActionBundleUtil.FindInGameAction<GameActionSpawn>(previousMove.GameActions(), (action) =>
        {
            spawnAction = action;
            return true;
        });
        if (spawnAction.m_spawnedEntity.GetComponent<Unit>() == otherAbility.Selectable)
        {
            foreach (var victoryTile in AIUtils.m_victoryPointTiles)
            {
                targetTiles.Add(victoryTile);
                foreach (var neighbor in victoryTile.Neighbors.Values)
                {
                    targetTiles.Add(neighbor);
                }
            }
            return true;
        }
        return false;
    }
}
