/*
 * Card that spawns a mine on a mine-eligible tile, with AI hooks. It branches after a push ability
 * whose move tile borders a static blocker outside the player team. It scores mines that land on a
 * victory point reachable only by non-player ships; failing that, it uses any explosion bonus, and
 * otherwise a small penalty.
 */
using ActionCreators;
using ActionTargeters;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Abilities/Cards/Spawn Mine")]
public class SpawnMine : Ability<MineSpawnTargeter, SpawnShipActionCreator_Card, BaseCard, INoStatInfo, INoStatInfo>
{
    public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, System.Collections.Generic.HashSet<BaseTile> targetTiles)
    {
        IPushInfo pushInfo = otherAbility as IPushInfo;
        if (pushInfo != null)
        {
            var tile = previousMove.m_tile;
            foreach (var neighbor in tile.Neighbors.Values)
            {
                // One qualifying neighbour is enough; the targets become the move tile and all its
                // neighbours.
                if (neighbor.StaticBlocker != null && neighbor.StaticBlocker.Team != Singleton<GameManager>.Instance.PlayerTeam)
                {
                    foreach (var t in tile.Neighbors.Values)
                        targetTiles.Add(t);
                    targetTiles.Add(tile);
                    return true;
                }
            }
        }
        return false;
    }

    public override float GetAIBonusPoints(PossibleMove possibleMove)
    {
        GameActionSpawn gameActionSpawn = null;
        GameActionBundleUtil.FindInGameAction<GameActionSpawn>(possibleMove.GameActions(), spawnAction =>
        {
            // Only a spawn on the candidate's own tile counts.
            if (spawnAction.m_spawnTile == possibleMove.m_tile)
            {
                gameActionSpawn = spawnAction;
                return true;
            }
            return false;
        });
        if (gameActionSpawn != null && gameActionSpawn.m_spawnedEntity.IsStillInGame())
        {
            var spawnTile = gameActionSpawn.m_spawnedEntity.Tile;
            if (AIUtils.IsVictoryPointTile(spawnTile) && ShouldVictoryPointBeMined(spawnTile))
            {
                return 25f;
            }
        }
        // A nonzero explosion bonus replaces the default -25, whatever its sign.
        float explosionBonus = AISpecialCaseLogic.GetMineExplosionBonusPoints(possibleMove.GameActions());
        if (explosionBonus != 0f)
        {
            return explosionBonus;
        }
        return -25f;
    }

    /// <summary>
    /// A ship is near when its safe distance to the tile is within its movement stat; for example,
    /// movement 3 at distance 2 is near. Any nearby player-team ship rules mining out; otherwise at
    /// least one nearby non-player ship is required.
    /// </summary>
    private bool ShouldVictoryPointBeMined(BaseTile tile)
    {
        bool foundEnemy = false;
        foreach (BaseEntity entity in AIUtils.GetAllShips())
        {
            bool isNearEnough = AIUtils.GetSafeDistanceBetweenTiles(AIUtils.GetMovementType(entity.GetCopyOfPathfindingInfo()), entity.Tile, tile) <= entity.GetStatTotal(BaseObject.Category.Movement);
            if (isNearEnough)
            {
                if (entity.Team == Singleton<GameManager>.Instance.PlayerTeam)
                {
                    return false; //Don't mine here, a player won this
                }
                else
                    foundEnemy = true;
            }
        }
        return foundEnemy;
    }
}
