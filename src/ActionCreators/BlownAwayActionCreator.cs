/*
 * Pushes the first pushable occupant of the target tile toward the nearest victory point tile. It
 * uses a copy of the occupant's pathfinding info that ignores zone of control and terrain cost,
 * with a range equal to the push total. If no occupant can be moved, the result is only a visual
 * effect action.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ActionCreators
{
	[System.Serializable]
	public class BlownAwayActionCreator : PushMovement<BaseCard>
	{
		public override GameActionObjectBase CreateAction (BaseTile tile)
		{
			foreach(BaseEntity entity in tile.Occupants)
			{
				if(!entity.CanBePushed())
				{
					continue;
				}

				PathfindingInfo entPathInfo = entity.GetCopyOfPathfindingInfo();
				entPathInfo.m_ignoreZoneOfControl = true;
				entPathInfo.m_ignoreTerrainCost = true;
                entPathInfo.m_movementRange = m_parent.GetPushTotal();

				VictoryPointTile[] victoryPointTiles = HexWorld.Instance.GetTilesWithComponent<VictoryPointTile>();
				// Orders victory tiles by hex distance from the target tile. On a tie, unoccupied
				// tiles sort first because false compares below true; for example, two tiles both
				// at distance 2, with only the second empty, put the empty one at index 0.
				Array.Sort<VictoryPointTile>(victoryPointTiles, delegate(VictoryPointTile victoryTile1, VictoryPointTile victoryTile2) 
				{
					int distance1 = HexWorld.Instance.HexDistance(tile, victoryTile1.m_base);
					int distance2 = HexWorld.Instance.HexDistance(tile, victoryTile2.m_base);

					if (distance1 == distance2)
					{
						return victoryTile1.m_base.IsOccupied().CompareTo(victoryTile2.m_base.IsOccupied());
					}

					return distance1.CompareTo(distance2);
				});

				// If the nearest victory tile is adjacent but not a valid end tile, the push is
				// abandoned at once and only the effect plays, without trying other occupants.
				foreach(BaseTile neighbor in tile.Neighbors.Values)
				{
					if (neighbor == victoryPointTiles[0].m_base && !neighbor.IsValidEndTile(entPathInfo))
					{
						return new GameActionVFX(tile.Index);
					}
				}

				BaseTile selectedTile = null;
				int bestDistToTarget = int.MaxValue;
				int bestTileDistToCurrentTile = 0;
				List<BaseTile> possTiles = new List<BaseTile>(PathfindingUtil.FindTilesInRange(tile, entPathInfo, null, null, true));
				// Any reachable victory point tile is taken immediately. Otherwise the tile
				// closest to the target wins, and ties prefer tiles at least as far from the
				// start; for example, of two tiles both 1 from the target and 2 and 3 from the
				// start, the second is kept.
				foreach(BaseTile possTile in possTiles)
				{
					int distToCurrentTile = HexWorld.Instance.HexDistance(possTile, tile);
					int distToTarget = HexWorld.Instance.HexDistance(possTile, victoryPointTiles[0].m_base);

					if(possTile.IsValidEndTile(entPathInfo))
					{
						if(possTile.GetComponent<VictoryPointTile>() != null)
						{
							selectedTile = possTile;
							break;
						}
						else if(distToTarget < bestDistToTarget)
						{
							selectedTile = possTile;
							bestTileDistToCurrentTile = distToCurrentTile;
							bestDistToTarget = distToTarget;
							
						}
                        else if (distToCurrentTile >= bestTileDistToCurrentTile && distToTarget <= bestDistToTarget)
                        {
                            selectedTile = possTile;
                            bestTileDistToCurrentTile = distToCurrentTile;
                            bestDistToTarget = distToTarget;
                        }
					}
				}
				
				if(selectedTile != null)
				{
					// Records the pushed entity before building the move to the selected tile, and
					// no further occupants are tried once one gets a destination.
					m_currentTarget = entity;
					return GetMoveInfo(selectedTile);
				}
			}
			
			return new GameActionVFX(tile.Index);
		}
	}
}
