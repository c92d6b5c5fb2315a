/*
 * Card push that shoves each pushable, non-flying occupant of the tiles around the target straight
 * outward by the push total, using the inherited PushMovement move for each. Moves are applied as
 * they are built so later slides see the freed space. Passes repeat until nothing is blocked or
 * nothing moves. All moves are then undone in reverse, and a VFX action for the centre tile is
 * appended.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ActionCreators
{
    [System.Serializable]
    public class TidalWave_Card : PushMovement<BaseCard>
    {
        public GameObject VFXPrefab;

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            List<GameActionObjectBase> gameActions = new List<GameActionObjectBase>();
            while (true)
            {
                int count = 0;
                int numBlocked = 0;
                foreach (var neighbor in tile.Neighbors)
                {
                    BaseTile neighborTile = neighbor.Value;
                    HexDirection direction = neighbor.Key;

                    foreach (BaseEntity occupant in neighborTile.Occupants)
                    {
                        // Entities that cannot be pushed, or that fly, are skipped and not counted
                        // as blocked.
                        if (!occupant.CanBePushed() || occupant.GetMovementType() == MovementType.Flying)
                            continue;

                        // The direction is the neighbour's own direction from the centre, so the
                        // push is away from the target tile.
                        BaseTile endTile = HexWorld.SlideEntity(occupant, direction, m_parent.GetPushTotal(), true);
                        if (endTile != null)
                        {
                            m_currentTarget = occupant;

                            GameAction gameAction = base.CreateAction(endTile) as GameAction;
                            // Applying the move now lets a unit that was blocked by one moving
                            // later in this pass succeed in the next pass.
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
                // Example: four candidates, three slide and one is blocked, so another pass runs;
                // it ends once that unit moves or fails again.
                if (numBlocked == 0 || count == 0)
                    break;
            }

            // Undone in reverse so the board matches its state before the call.
            for (int i = gameActions.Count - 1; i >= 0; --i)
            {
                GameAction gameAction = gameActions[i] as GameAction;
                gameAction.UndoLogicalAction();
            }

            gameActions.Add(new GameActionVFX(tile.Index));

            return new GameActionBundle(gameActions.ToArray());
        }
    }
}
