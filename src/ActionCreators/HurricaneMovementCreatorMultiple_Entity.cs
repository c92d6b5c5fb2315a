/*
 * Builds the action bundle for a hurricane that pushes units around it. The first use, aimed at
 * the hurricane's own tile, sweeps the filtered occupants of each neighbouring tile along the next
 * clockwise direction and appends GameActionUseOriginalHurricaneMove. Once
 * HurricaneComponent.m_hasUsedOriginalHurricaneMove is set, only single pushes from one adjacent
 * tile are offered. Both paths apply each move logically as it is built, so later slides see the
 * updated board, then undo all the moves in reverse so the board is unchanged when the bundle is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ActionCreators
{
    [System.Serializable]
    public class HurricaneMovementCreatorMultiple_Entity : PushMovement<BaseEntity>
    {
        /// <summary>
        /// Decides which occupants may be swept; an occupant failing ValidateEntity is skipped
        /// without counting as blocked.
        /// </summary>
        [SerializeField]
        private TileFilters.UnitOnTile m_filter = new TileFilters.UnitOnTile();

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            HurricaneComponent hurricaneComponent = m_base.GetComponent<HurricaneComponent>();
            // After the original move, any tile other than the hurricane's goes to
            // CreateSingleMove and the own tile yields null; before it, only the own tile is
            // accepted.
            if (hurricaneComponent.m_hasUsedOriginalHurricaneMove == true)
            {
                if (tile != m_base.Tile)
                    return CreateSingleMove(tile);

                return null;
            }
            else if(tile != m_base.Tile)
                return null;

            List<GameActionObjectBase> gameActions = new List<GameActionObjectBase>();
            // Keeps an entity from being pushed twice across passes, since a moved unit can land
            // on another neighbouring tile.
            List<BaseEntity> movedEntities = new List<BaseEntity>();
            // Whole passes repeat because a unit blocked early may be freed once units later in
            // the pass have moved. Example: three eligible units, two move and one is blocked, so
            // a second pass runs; that unit then either moves (numBlocked 0) or stays blocked
            // (count 0), and either case ends the loop.
            while (true)
            {
                int count = 0;
                int numBlocked = 0;
                foreach (KeyValuePair<HexDirection, BaseTile> neighbor in tile.Neighbors)
                {
                    BaseTile neighborTile = neighbor.Value;
                    HexDirection direction = neighbor.Key;
                    foreach (BaseEntity occupant in neighborTile.Occupants)
                    {
                        if (!m_filter.ValidateEntity(occupant) || movedEntities.Contains(occupant))
                            continue;

                        // The push direction is Util.GetNextClockwise of the neighbour's direction
                        // from the centre, so units are carried around the hurricane rather than
                        // straight away from it.
                        BaseTile endTile = HexWorld.SlideEntity(occupant, Util.GetNextClockwise(direction), m_parent.GetPushTotal(), false);
                        if (endTile != null)
                        {
                            m_currentTarget = occupant;

                            GameAction gameAction = GetMoveInfo(endTile);
                            // Applied at once so the next SlideEntity call treats this unit as
                            // already standing at endTile.
                            gameAction.PerformLogicalAction();
                            gameActions.Add(gameAction);

                            count++;
                            movedEntities.Add(occupant);
                        }
                        else
                        {
                            numBlocked++;
                        }
                    }
                }
                if (numBlocked == 0 || count == 0)
                    break;
            }

            // Reverse order restores the board to its state before CreateAction, leaving the
            // actions to be replayed by whoever runs the bundle.
            for (int i = gameActions.Count - 1; i >= 0; --i)
            {
                GameAction gameAction = gameActions[i] as GameAction;
                gameAction.UndoLogicalAction();
            }

            // Marks the original move as spent, which sends later calls onto the single-move path.
            gameActions.Add(new GameActionUseOriginalHurricaneMove(m_base.GUID));

            return new GameActionBundle(gameActions.ToArray());
        }

        /// <summary>
        /// Pushes the filtered occupants of one tile adjacent to the hurricane, using the same
        /// clockwise rule. A tile that is not adjacent matches no neighbour, so nothing moves and
        /// an empty bundle is returned. No UseOriginal action is added here.
        /// </summary>
        public GameActionObjectBase CreateSingleMove(BaseTile tile)
        {
            List<GameActionObjectBase> gameActions = new List<GameActionObjectBase>();
            while (true)
            {
                int count = 0;
                int numBlocked = 0;
                foreach (BaseEntity occupant in tile.Occupants)
                {
                    if (!m_filter.ValidateEntity(occupant))
                        continue;

                    foreach (KeyValuePair<HexDirection, BaseTile> neighbor in m_base.Tile.Neighbors)
                    {
                        BaseTile neighborTile = neighbor.Value;
                        HexDirection direction = neighbor.Key;

                        if (neighborTile != tile)
                            continue;

                        m_currentTarget = occupant;

                        BaseTile endTile = HexWorld.SlideEntity(occupant, Util.GetNextClockwise(direction), m_parent.GetPushTotal(), false);
                        if (endTile != null)
                        {
                            GameAction gameAction = GetMoveInfo(endTile);
                            gameAction.PerformLogicalAction();
                            gameActions.Add(gameAction);

                            count++;
                        }
                        else
                        {
                            numBlocked++;
                        }
                    }
                }
                // Same stopping rule as in CreateAction: stop once nothing was blocked or nothing
                // moved.
                if (numBlocked == 0 || count == 0)
                    break;
            }

            for (int i = gameActions.Count - 1; i >= 0; --i)
            {
                GameAction gameAction = gameActions[i] as GameAction;
                gameAction.UndoLogicalAction();
            }

            return new GameActionBundle(gameActions.ToArray());
        }
    }
}
