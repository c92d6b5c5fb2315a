/*
 * Rearranges the units around a target tile by swapping or moving them across to the opposite
 * neighbour. CreateAction first walks pairs of opposite neighbours. Two follow-up passes then
 * place units that had no usable partner, and a last pass moves mines. Each move is applied
 * logically as soon as it is made so later checks see the updated board. All of these are undone
 * in reverse before the bundle is returned, so the board is unchanged until the bundle runs.
 * m_actions and m_movedEntities are reset on each call and shared with the helper passes.
 */
using UnityEngine;
using System.Collections.Generic;
using ActionTargeters;
using System.Linq;

namespace ActionCreators
{
    [System.Serializable]
    public class DarkVortexMovementCreatorMultiple_Entity : PushMovement<BaseCard>
    {
        /// <summary>
        /// Actions of the current call, in the order they were logically applied.
        /// </summary>
        private List<GameActionObjectBase> m_actions;
        /// <summary>
        /// Entities already handled in the current call; an entity in this list is never moved
        /// again, and immobilized ones are added so they stay in place.
        /// </summary>
        private List<BaseEntity> m_movedEntities;
       
       
        public override GameActionObjectBase CreateAction(BaseTile targetTile)
        {
            m_actions = new List<GameActionObjectBase>();
            m_movedEntities = new List<BaseEntity>();

            List<BaseTile> movingTiles = new List<BaseTile>();
            foreach(KeyValuePair<HexDirection, BaseTile> keyVal in targetTile.Neighbors)
            {
                BaseTile startTile = keyVal.Value;
                HexDirection dir = keyVal.Key;
                BaseTile endTile = null;           
                targetTile.Neighbors.TryGetValue(HexWorld.GetOppositeDirection(dir), out endTile);
                // Each opposite pair is visited only once, not again from the other side. A
                // neighbour with no opposite tile, as at a map edge, is left to the later passes.
                if(movingTiles.Contains(startTile) || endTile == null || movingTiles.Contains(endTile))
                {
                    continue;
                }
                movingTiles.Add(startTile);
                movingTiles.Add(endTile);
                              
                BaseEntity startEnt = startTile.StaticBlocker;
                BaseEntity endEnt = endTile.StaticBlocker;

                // If either unit of a pair is immobilized, neither moves here; a mobile partner is
                // not marked, so a later pass can still move it.
                bool ranAlready = false;
                //if this already moved, or if it is immobilized, don't do anything           
                if (startEnt != null && startEnt.GetCopyOfPathfindingInfo().m_isImmobilized )
                {
                    if(!m_movedEntities.Contains(startEnt))
                    {
                        m_movedEntities.Add(startEnt);
                    }
                    ranAlready = true;
                }

                if (endEnt != null && endEnt.GetCopyOfPathfindingInfo().m_isImmobilized)
                {
                    if (!m_movedEntities.Contains(endEnt))
                    {
                        m_movedEntities.Add(endEnt);
                    }

                    ranAlready = true;
                }

                if(ranAlready)
                {
                    continue;
                }

                // Both tiles are occupied, so they swap only if each unit can enter the other's
                // tile by CanMoveRaw.
                if (startEnt != null && endEnt != null)
                {
                    if (m_movedEntities.Contains(startEnt) || m_movedEntities.Contains(endEnt))
                    {
                        continue;
                    }
                    //can they move there

                    if (!startTile.CanMoveRaw(endEnt.GetCopyOfPathfindingInfo()) || !endTile.CanMoveRaw(startEnt.GetCopyOfPathfindingInfo()))
                    {
                        continue;
                    }

                    m_movedEntities.Add(startEnt);
                    m_movedEntities.Add(endEnt);
                    GameActionMultipleSwaps swapAction = new GameActionMultipleSwaps(new List<Tuple<BaseEntity, BaseTile>>() { new Tuple<BaseEntity, BaseTile>(startEnt, endTile), new Tuple<BaseEntity, BaseTile>(endEnt, startTile) });
                    // Applied now so that later pairs and passes see the swapped positions; it is
                    // undone again before returning.
                    swapAction.PerformLogicalAction();
                    m_actions.Add(swapAction);                   
                }
                else if(startEnt != null || endEnt != null)//one of them is a tile
                {
                    // Swaps the roles so startEnt is the only unit and endTile the empty side; for
                    // example, a unit on the opposite tile moves to the empty neighbour.
                    if(startEnt == null)
                    {
                        startEnt = endEnt;
                        BaseTile emptyTile = startTile;
                        startTile = endTile;
                        endTile = emptyTile;
                    }
                    //if the end isn't an empty tile, try again on the start tile, or give up
                    if(m_movedEntities.Contains(startEnt) || !endTile.IsValidEndTile(startEnt.GetCopyOfPathfindingInfo()))
                    {
                        continue;
                    }                                           
                    
                    m_movedEntities.Add(startEnt);
                    // Moves the unit straight across the target tile onto the free opposite tile.
                    GameActionTeleport thisAction = new GameActionTeleport(startEnt, startTile, endTile);
                    thisAction.PerformLogicalAction();
                    m_actions.Add(thisAction);                   
                }
            }
            //deal with leftover entities that didn't have a specific opposite
            CheckRemainingEntities(targetTile, false);
            //deal with leftover entities that were on water tiles but were moved to land when they should satay on water
            CheckRemainingEntities(targetTile, true);
            //deal with mines too
            CheckMines(targetTile);
                       
            //undo logical actions
            for (int i = m_actions.Count - 1; i >= 0; i --)
            {
                // Undone from last to first, so each undo finds the board as its own action left
                // it.
                GameAction currentAction = m_actions[i] as GameAction;
                currentAction.UndoLogicalAction();
            }

            // The effect is appended after the undo loop, so it is never logically applied here.
            GameActionVFX vfx = new GameActionVFX(targetTile.Index);
            m_actions.Add(vfx);

            return new GameActionBundle(m_actions.ToArray());
        }

        /// <summary>
        /// Moves each unmoved blocking unit on a neighbour to the first valid tile among three: the
        /// opposite neighbour, then the neighbours counter-clockwise and clockwise of it. With
        /// checkNonWaterTiles false only units on water tiles are handled; with true, all remaining
        /// units are. A unit is marked even when none of the three tiles is valid, so a water unit
        /// that fails the first pass is not retried in the second.
        /// </summary>
        private void CheckRemainingEntities(BaseTile targetTile, bool checkNonWaterTiles)
        {
		      foreach(KeyValuePair<HexDirection, BaseTile> keyVal in targetTile.Neighbors)
		      {
    		      BaseTile startTile = keyVal.Value;
    		      HexDirection dir = keyVal.Key;
    		      BaseEntity currEnt = startTile.StaticBlocker;

    		      if(currEnt != null)
    		      {
    		          if(m_movedEntities.Contains(currEnt))
    		          {
    		              continue;
    		          }

    		          // The water-only call runs first, so units on water get first choice of free
    		          // tiles before land units.
    		          if(!checkNonWaterTiles && !startTile.IsWater())
    		          {
    		              continue;
    		          }

    		          // Marked before moving, so a unit teleported onto a neighbour not yet
    		          // visited is not moved a second time.
    		          m_movedEntities.Add(currEnt);

    		          HexDirection oppDir = HexWorld.GetOppositeDirection(dir);
    		          BaseTile endTile = null;           
    		          targetTile.Neighbors.TryGetValue(oppDir, out endTile);
    		          BaseTile shiftedEndTileCounter = null;
    		          targetTile.Neighbors.TryGetValue(HexWorld.ShiftCounterClockwise(oppDir), out shiftedEndTileCounter);
    		          BaseTile shiftedEndTileClock = null;
    		          targetTile.Neighbors.TryGetValue(HexWorld.ShiftClockwise(oppDir), out shiftedEndTileClock);

    		          BaseTile[] possibleTargets = new BaseTile[] { endTile, shiftedEndTileCounter, shiftedEndTileClock };
    		          foreach (BaseTile endTileToCheck in possibleTargets)
    		          {
    		              if(endTileToCheck != null && endTileToCheck.IsValidEndTile(currEnt.GetCopyOfPathfindingInfo()))
    		              {
                              GameActionTeleport thisAction = new GameActionTeleport(currEnt, startTile, endTileToCheck);
                              // Applied immediately, so the next unit's validity check sees this
                              // tile as taken.
                              thisAction.PerformLogicalAction();
                              m_actions.Add(thisAction);
                              break;						
    		              }
    		          }
    		      }
		      }
        }

        /// <summary>
        /// Uses the same three-tile search as CheckRemainingEntities, but for mines among each
        /// neighbour's occupants; mines that block are skipped.
        /// </summary>
        private void CheckMines(BaseTile targetTile)
        {
            //only mines may be blockers at this point, all others would have been taken care of, with the exception that entities standing on mines shouldn't move off, and links could be weird too, but do need to check to see if the endpoint where the link camp could be moved
		    foreach(KeyValuePair<HexDirection, BaseTile> keyVal in targetTile.Neighbors)
		    {
    		    BaseTile startTile = keyVal.Value;
    		    HexDirection dir = keyVal.Key;

    		    BaseEntity[] occupants = startTile.Occupants;
    		    foreach(BaseEntity ent in occupants)
    		    {
    		        if(ent.GetComponent<MineComponent>() == null)
    		        {
    		            continue;
    		        }

    		        if(ent.IsBlocking() || m_movedEntities.Contains(ent))
    		        {
    		            continue;
    		        }

    		        // Marked first, so a mine teleported onto a neighbour still to be visited is
    		        // not moved again.
    		        m_movedEntities.Add(ent);

    		        HexDirection oppDir = HexWorld.GetOppositeDirection(dir);
    		        BaseTile endTile = null;           
    		        targetTile.Neighbors.TryGetValue(oppDir, out endTile);
    		        BaseTile shiftedEndTileCounter = null;
    		        targetTile.Neighbors.TryGetValue(HexWorld.ShiftCounterClockwise(oppDir), out shiftedEndTileCounter);
    		        BaseTile shiftedEndTileClock = null;
    		        targetTile.Neighbors.TryGetValue(HexWorld.ShiftClockwise(oppDir), out shiftedEndTileClock);

    		        BaseTile[] possibleTargets = new BaseTile[] { endTile, shiftedEndTileCounter, shiftedEndTileClock };
    		        foreach (BaseTile endTileToCheck in possibleTargets)
    		        {
    		            if(endTileToCheck != null && endTileToCheck.IsValidEndTile(ent.GetCopyOfPathfindingInfo()))
    		            {
                            GameActionTeleport thisAction = new GameActionTeleport(ent, startTile, endTileToCheck);
                            thisAction.PerformLogicalAction();
                            m_actions.Add(thisAction);
                            break;						
    		            }
    		        }
    		    }
		    }
        }
    }
}
