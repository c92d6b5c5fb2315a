/*
 * Builds a teleport for the first ship on a whirlpool tile that passes the filter, landing it near
 * a spawn tile. PickDestination finds the nearest spawn tile of the relevant team and gathers
 * tiles no farther from it than the whirlpool is. It keeps those within the ability's move total
 * of the whirlpool, then takes the valid end tile closest to the spawn tile. The ship is taken off
 * its tile during the search and put back before returning.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ActionCreators
{
    [Serializable]
    public class WhirlpoolTeleportActionCreator : ActionCreator<BaseEntity, IMoveInfo>
    {
        public TileFilters.UnitOnTile m_whirlpoolEffectFilter = new TileFilters.UnitOnTile();

        public WhirlpoolTeleportActionCreator()
        {
        }

        public override GameActionObjectBase CreateAction(BaseTile whirlpoolLocation)
        {
            // Occupants are tried in order. A ship that passes the filter but gets no destination,
            // because its team has no spawn tiles, lets the loop try the next one. When no tile
            // qualifies the destination falls back to the whirlpool itself, so a teleport is still
            // returned.
            foreach (BaseEntity targetShip in whirlpoolLocation.Occupants)
            {
                if (m_whirlpoolEffectFilter.ValidateEntity(targetShip))
                {
                    BaseTile destination = PickDestination(targetShip, whirlpoolLocation);
                    if (destination != null)
                    {
                        return new GameActionTeleport(targetShip, whirlpoolLocation, destination);
                    }
                }
            }
            return null;
        }

        public BaseTile PickDestination(BaseEntity targetShip, BaseTile whirlpoolLocation)
        {
            BaseTile originalLocation = targetShip.Tile;
            // Removing the ship lets its own tile count as free while end tiles are checked; both
            // return paths add it back.
            originalLocation.RemoveOccupant(targetShip);
            int teamIndex = targetShip.GetTeamIndex();

            if (!targetShip.IsBlocking())
            {
                // Non-blocking ships use the team after the player team, wrapping around: with 2
                // teams and player index 1, (1 + 1) % 2 gives 0.
                teamIndex = (GameManager.Instance.PlayerTeamIndex + 1) % GameManager.Instance.Teams.Length;
            }

            List<SpawnTile> spawnTiles = new List<SpawnTile>(HexWorld.Instance.GetTilesWithComponent<SpawnTile>());
            List<SpawnTile> validTeamTiles = spawnTiles.FindAll((tile) => { return tile.m_teamIndex == teamIndex; }); 

            if (validTeamTiles.Count == 0)
            {
                Debug.LogError("Error, the whirlpool will not work correctly if this map contains no spawn tiles belonging to the affected ship's team!!!");
                originalLocation.AddOccupant(targetShip);
                return null;
            }
            
            // Sorted by hex distance from the whirlpool, so element zero is the nearest spawn
            // tile. The sort is not stable, so among equally near tiles any may come first.
            validTeamTiles.Sort((SpawnTile tile1, SpawnTile tile2) => 
            {
                return HexWorld.Instance.HexDistance(whirlpoolLocation, tile1.m_base).CompareTo(HexWorld.Instance.HexDistance(whirlpoolLocation, tile2.m_base));
            });

            BaseTile chosenSpawnTile = validTeamTiles[0].m_base;
            int hexDistanceToSpawnTile = HexWorld.Instance.HexDistance(whirlpoolLocation, chosenSpawnTile);
            PathfindingInfo pathingInfo = PathfindingUtil.DirectPathfindingInfo(hexDistanceToSpawnTile);
            // Suppose the whirlpool is 4 hexes from the spawn tile. Tiles are gathered within a
            // direct range of 4 around the spawn tile and trimmed to hex distance 4. They are then
            // cut to those within the move total of the whirlpool, for example 3.
            List<BaseTile> exhaustiveTiles = new List<BaseTile>(PathfindingUtil.FindTilesInRange(chosenSpawnTile, pathingInfo, null, null, true));
            exhaustiveTiles = exhaustiveTiles.FindAll((tile) => { return HexWorld.Instance.HexDistance(tile, chosenSpawnTile) <= hexDistanceToSpawnTile; });
            List<BaseTile> validDestinations = exhaustiveTiles.FindAll((tile) => { return HexWorld.Instance.HexDistance(whirlpoolLocation, tile) <= m_parent.GetMoveTotal(); });

            BaseTile chosenTile = null;
            int chosenTileHexDistance = 0;
            int minHexDistance = int.MaxValue;

            PathfindingInfo moveInfo = targetShip.GetCopyOfPathfindingInfo();
            // Blockers are ruled out on a copy of the ship's pathfinding info, leaving the ship's
            // own info unchanged.
            moveInfo.m_canMoveOntoBlockers = false;
            for (int tileIndex = 0; tileIndex < validDestinations.Count; tileIndex++)
            {
                BaseTile tile = validDestinations[tileIndex];
                int dist = HexWorld.Instance.HexDistance(tile, chosenSpawnTile);
                // Farther from the spawn tile than the best found so far, so skip.
                if (dist > minHexDistance)
                {
                    continue;
                }
                // Tiles the effect filter accepts are excluded.
                if (tile.IsValidEndTile(moveInfo) && !m_whirlpoolEffectFilter.ValidateTile(tile, TileFilters.SpecialTiles.NoTeamIndex))
                {
                    int tileHexDist = HexWorld.Instance.HexDistance(tile, whirlpoolLocation);
                    // On a tie in distance to the spawn tile, a candidate closer to the whirlpool
                    // is skipped. The farther or equally far one wins, and on a full tie later
                    // tiles replace earlier ones.
                    if (dist == minHexDistance && tileHexDist < chosenTileHexDistance)
                    {
                        continue;
                    }
                    chosenTile = tile;
                    minHexDistance = dist;
                    chosenTileHexDistance = tileHexDist;
                }
            }

            // With no candidate the ship stays on the whirlpool tile.
            if (chosenTile == null)
            {
                chosenTile = whirlpoolLocation;
            }
            originalLocation.AddOccupant(targetShip);
            return chosenTile;
        }
    }
}
