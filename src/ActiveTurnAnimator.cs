using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ActiveTurnAnimator : TurnAnimator
{
    bool m_performingActions;

    public ActiveTurnAnimator( List<IEnumerable<GameActionBundle>> actions ) : base(actions)
    {
        m_performingActions = (m_actions.Count > 0);
    }

    public override bool IsAnimating()
    {
        return m_performingActions;
    }

    /// <summary>
    /// Each frame actions start greedily in list order, so an earlier action that is waiting still
    /// reserves its tiles and blocks later ones, and no two running animations share a tile.
    /// </summary>
    public override void Update()
    {
        int endedActions = 0;
        // The set is rebuilt every frame from running and waiting actions only, so tiles are
        // released as soon as their action finishes.
        HashSet<int> tilesInUse = new HashSet<int>();
        foreach (IEnumerable<GameActionBundle> bundle in m_actions)
        {
            int numberCompletedActions = 0;
            foreach (GameActionBundle action in bundle)
            {
				if (action.VisuallyComplete == false) // If not visually complete, look at action in more detail
				{
					if (action.PerformingVisualActions)
					{
						action.Update(); // We are performing visual operations, so update

						tilesInUse.UnionWith(action.GetTilesInvolved()); // Add tile indicies to tilesInUse set
					}
					else // Not performing a visual action, but not visually complete - start new visual action
					{
						// sample the set of tiles this action uses to operate
						HashSet<int> actionsTilesInvolved = action.GetTilesInvolved();

						// If my set of tiles is not involved in any currently running actions, I am a valid visual action to play
						if (tilesInUse.Overlaps(actionsTilesInvolved) == false)
						{
							// Starting an action may finish it right away; its tiles are reserved
							// only if it is still performing.
							action.PerformVisualAction(false);

							// I also don't play well with others (visually), so do not let anyone else visually run
							if (action.PerformingVisualActions)
							{
								tilesInUse.UnionWith(actionsTilesInvolved);
                            }
                        }
						// Otherwise, wait until visual conditions are favorable.
						else
						{
							// Need to wait, which means all my tiles are taken and not available for other visual work to start.
							// This makes a synchronization problem, so set the tiles as in use, which will prevent other visual work from starting
							tilesInUse.UnionWith(actionsTilesInvolved);
						}
					}
				}
				else
				{
					++numberCompletedActions;
				}
			}
			// Count() enumerates the bundle a second time, so the sequence has to give the same
			// items on every pass.
			if( numberCompletedActions == bundle.Count() ) // Whole bundle is complete, not just this action
				endedActions++;
		}
		// The animator reports idle only after a frame in which every bundle is complete; an empty
		// list is idle from construction.
		if (endedActions < m_actions.Count)
			m_performingActions = true;
		else
			m_performingActions = false;
	}
}
