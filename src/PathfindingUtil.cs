/*
 * Finds reachable tiles and paths on the hex world. MapTilesInRange spreads out from a start tile
 * with a queue, keeping for each tile the cheapest Node within the movement range.
 * FindTilesInRange filters that map, or uses a plain radius query for Cannonball movement.
 * FindPath follows parent links back from the target.
 */
using System.Collections.Generic;
using System.Linq;

public class PathfindingUtil
{
    public class Node
    {
        public BaseTile m_tile;
        public Node m_parent;
        public int m_cost = 0;
        public int m_length = 1;

        /// <summary>
        /// Cost and length add up along the parent chain. A root has cost 0 and length 1; a child
        /// reached with step cost 2 has cost 2 and length 2.
        /// </summary>
        public Node(BaseTile tile, Node parent, int cost)
        {
            m_tile = tile;
            m_parent = parent;

            if (m_parent != null)
            {
                m_cost += m_parent.m_cost;
                m_length += m_parent.m_length;
            }

            m_cost += cost;
        }

        public bool IsCheaperThan(Node otherNode)
        {
            // Lower cost wins; at equal cost, the node with fewer tiles wins. Two equal nodes are
            // not cheaper than each other.
            return otherNode.m_cost == m_cost ? m_length < otherNode.m_length : m_cost < otherNode.m_cost;
        }
    }

    public static PathfindingInfo DirectPathfindingInfo(int range = int.MaxValue)
    {
        // Ignores terrain cost and zone of control. The default range has no limit.
        return new PathfindingInfo
        {
            m_ignoreZoneOfControl = true,
            m_movementRange = range,
            m_ignoreTerrainCost = true,
            m_type = MovementType.Cannonball
        };
    }

    public static IEnumerable<BaseTile> FindTilesInRange(BaseTile centerTile, PathfindingInfo info, ITileValidator filter, HashSet<BaseTile> targetTiles, bool includeCenter)
    {
        if (info.m_type == MovementType.Cannonball)
        {
            // Cannonball lookups skip traversability and costs and take every tile within the
            // radius.
            foreach (BaseTile tile in Singleton<HexWorld>.Instance.GetTilesInRange(centerTile, info.m_movementRange, includeCenter))
            {
                if ((targetTiles != null) && !targetTiles.Contains(tile))
                {
                    continue;
                }
                if ((filter == null) || filter.ValidateTile(tile, info.m_teamIndex))
                {
                    yield return tile;
                }
            }
        }
        else
        {
            Dictionary<BaseTile, Node> nodeMap = MapTilesInRange(centerTile, info);
            foreach (BaseTile tileInRange in nodeMap.Keys)
            {
                if ((targetTiles != null) && !targetTiles.Contains(tileInRange))
                {
                    continue;
                }
                // The map from MapTilesInRange always holds the center, so it is dropped here when
                // not wanted.
                if (!includeCenter && tileInRange == centerTile)
                {
                    continue;
                }

                if ((filter == null) || filter.ValidateTile(tileInRange, info.m_teamIndex))
                {
                    yield return tileInRange;
                }
            }
        }
    }

    public static Stack<BaseTile> FindPath(BaseTile startTile, BaseTile endTile, PathfindingInfo info)
    {
        Dictionary<BaseTile, Node> tilesInRange = MapTilesInRange(startTile, info);
        Stack<BaseTile> pathToTile = new Stack<BaseTile>();

        // An unreachable target gives an empty stack.
        if (tilesInRange.ContainsKey(endTile))
        {
            for (Node node = tilesInRange[endTile]; node != null; node = node.m_parent)
            {
                // Pushed from target back to start, so Pop yields the start tile first.
                pathToTile.Push(node.m_tile);
            }

            pathToTile.Reverse();
        }

        return pathToTile;
    }

    // Get a map of the movement node for each tile that can be reached from centerTile
    public static Dictionary<BaseTile, Node> MapTilesInRange(BaseTile centerTile, PathfindingInfo info)
    {
        Queue<Node> frontier = new Queue<Node>();
        Dictionary<BaseTile, Node> tilesInRange = new Dictionary<BaseTile, Node>();

        frontier.Enqueue(new Node(centerTile, null, 0));

        while (frontier.Count > 0)
        {
            Node current = frontier.Dequeue();
            // The queue can hold nodes that are out of date. A node is skipped only when the
            // recorded node for its tile is strictly cheaper; an equal one is processed again.
            if (tilesInRange.ContainsKey(current.m_tile))
            {
                Node prevVisit = tilesInRange[current.m_tile];
                if (prevVisit.IsCheaperThan(current))
                {
                    continue;
                }
            }

            tilesInRange[current.m_tile] = current;
            // A node exactly at the range limit is recorded but its neighbours are not explored.
            if (current.m_cost == info.m_movementRange)
            {
                continue;
            }

            foreach (var kvp in current.m_tile.Neighbors)
            {
                BaseTile neighbor = kvp.Value;
                if (!neighbor.IsTraversable(info))
                {
                    continue;
                }

                // GetMovementCost receives the cost so far. Steps that would exceed the range are
                // dropped.
                Node neighborNode = new Node(neighbor, current, neighbor.GetMovementCost(info, current.m_cost));
                if (neighborNode.m_cost > info.m_movementRange)
                {
                    continue;
                }

                if (tilesInRange.ContainsKey(neighbor))
                {
                    Node prevVisit = tilesInRange[neighbor];
                    // An existing tile is re-queued only when the new node improves on it. The
                    // node is recorded at once so worse candidates found later are rejected.
                    if (neighborNode.IsCheaperThan(prevVisit))
                    {
                        frontier.Enqueue(neighborNode);
                        tilesInRange[neighbor] = neighborNode;
                    }
                }
                else
                {
                    // Tiles not yet seen are queued without being recorded. Recording happens when
                    // they are dequeued.
                    frontier.Enqueue(neighborNode);
                }
            }
        }

        return tilesInRange;
    }
}
