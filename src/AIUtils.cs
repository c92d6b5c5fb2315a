/*
 * Static AI helpers built around precomputed tile distance tables. CalcTileDistances produces one
 * flat array holding Sailing costs and then Flying costs. InitializeMovementTables unpacks that
 * array into m_movementTables and records victory point tiles and each team's spawn tiles. The
 * distance queries, IsVictoryPointTile, NumVictoryPoints and GetScorePotential all read that
 * state, so initialization must come first. The rest of the class enumerates selectable cards and
 * units, ships and mines, turns stats into point values, solves row-to-column assignments by brute
 * force, applies or undoes action bundles logically, and reads the AI difficulty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

public static class AIUtils
{
    /// <summary>
    /// For each movement type, a [from][to] table of path costs indexed by tile Index; -1 means
    /// unreachable and 0 is the tile itself.
    /// </summary>
    public static Dictionary<MovementType, int[][]> m_movementTables = new Dictionary<MovementType, int[][]>();
    /// <summary>
    /// Indexed by team index; each list holds the tiles recorded from that team's SpawnTile
    /// components.
    /// </summary>
    public static List<BaseTile>[] m_spawnTiles;
    public static List<BaseTile> m_victoryPointTiles;

    public static List<AIScore> m_recordedScores = new List<AIScore>();

    /**********************/
    /* Public Functions   */
    /**********************/
    public static int[] CalcTileDistances(BaseTile[] tiles)
    {
        // The layout is 2 × n × n entries: Sailing costs first, then Flying, each row-major with
        // the start tile as the row. Example: with n = 3, Flying from tile 1 to tile 2 sits at 9 +
        // 1 × 3 + 2 = 14. Columns use pair.Key.Index, so each tile's Index must equal its position
        // in tiles.
        int[] distances = new int[tiles.Length * tiles.Length * 2];
        int offset = 0;
        foreach(MovementType movementType in new MovementType[]{MovementType.Sailing, MovementType.Flying})
        {
            for (int j = 0; j < tiles.Length; j++)
            {
                int destinationOffset = j * tiles.Length + offset;

                for (int k = 0; k < tiles.Length; k++)
                {
                    // Every entry starts at -1 and only tiles returned by the pathfinder get a
                    // cost, so unreachable tiles stay -1.
                    distances[destinationOffset + k] = -1;
                }

                distances[destinationOffset + j] = 0;

                // A range of int.MaxValue with terrain cost enabled maps every reachable tile and
                // records its full path cost.
                PathfindingInfo pathfindingInfo = PathfindingUtil.DirectPathfindingInfo(int.MaxValue);
                pathfindingInfo.m_type = movementType;
                pathfindingInfo.m_ignoreTerrainCost = false;
                foreach (KeyValuePair<BaseTile, PathfindingUtil.Node> pair in PathfindingUtil.MapTilesInRange(tiles[j], pathfindingInfo))
                {
                    distances[destinationOffset + pair.Key.Index] = pair.Value.m_cost;
                }
            }
            offset += tiles.Length * tiles.Length;
        }

        return distances;
    }

    public static void InitializeMovementTables(BaseTile[] tiles, int[] tileDistances)
    {
        // One spawn list per team, sized from GameManager's team count.
        m_spawnTiles = new List<BaseTile>[Singleton<GameManager>.Instance.Teams.Length];
        m_victoryPointTiles = new List<BaseTile>();

        for (int i = 0; i < m_spawnTiles.Length; i++)
        {
            m_spawnTiles[i] = new List<BaseTile>();
        }

        for (int i = 0; i < tiles.Length; i++)
        {
            if(tiles[i].GetComponent<VictoryPointTile>() != null)
            {
                m_victoryPointTiles.Add(tiles[i]);
            }

            SpawnTile spawnTile = tiles[i].GetComponent<SpawnTile>();
            if (spawnTile != null)
            {
                m_spawnTiles[(int)spawnTile.m_teamIndex].Add(spawnTile.m_base);
            }
        }

        // Reads tileDistances in the same order CalcTileDistances writes it, so the array must
        // hold at least 2 × n × n entries built from the same tile order.
        int offset = 0;
        foreach(MovementType movementType in new MovementType[]{MovementType.Sailing, MovementType.Flying})
        {
            int[][] movementDistances = new int[tiles.Length][];
            for (int j = 0; j < tiles.Length; j++)
            {
                movementDistances[j] = new int[tiles.Length];
                for (int k = 0; k < tiles.Length; k++)
                {
                    movementDistances[j][k] = tileDistances[offset++];
                }
            }

            m_movementTables[movementType] = movementDistances;
        }
    }

    public static bool IsVictoryPointTile(BaseTile tile)
    {
        return m_victoryPointTiles.Contains(tile);
    }

    public static int GetDistanceBetweenTiles(MovementType type, BaseTile tileA, BaseTile tileB)
    {
        // Returns the raw entry, which is -1 when tileB cannot be reached from tileA.
        return m_movementTables[type][tileA.Index][tileB.Index];
    }

    public static int GetDistanceBetweenTiles(MovementType type, int tileA, int tileB)
    {
        return m_movementTables[type][tileA][tileB];
    }

    public static int GetSafeDistanceBetweenTiles(MovementType type, BaseTile tileA, BaseTile tileB)
    {
        int result = m_movementTables[type][tileA.Index][tileB.Index];
        // Mapping -1 to int.MaxValue lets callers compare against a range or take a minimum
        // without special-casing unreachable tiles.
        return result >= 0 ? result : int.MaxValue;
    }

    public static List<BaseTile> GetTilesWithinRange(MovementType type, BaseTile start, IEnumerable<BaseTile> list, int range)
    {
        List<BaseTile> result = new List<BaseTile>();
        foreach(var tile in list)
        {
            int distance = m_movementTables[type][start.Index][tile.Index];
            // The non-negative check excludes unreachable tiles, whose raw value -1 would
            // otherwise pass the range test.
            if(distance >= 0 && distance <= range)
            {
                result.Add(tile);
            }
        }

        return result;
    }

    public static MovementType GetMovementType(PathfindingInfo pathfindingInfo)
    {
        // Types without a table fall back to Sailing distances.
        MovementType result = MovementType.Sailing;
        if(m_movementTables.ContainsKey(pathfindingInfo.m_type))
        {
            result = pathfindingInfo.m_type;
        }
        return result;
    }

    /// <summary>
    /// Returns int.MaxValue when the team has no spawn tiles. Unreachable spawn tiles count as
    /// int.MaxValue and so never win the minimum.
    /// </summary>
    public static int GetShortestDistanceToNearestSpawnTile(int teamIndex, MovementType type, BaseTile tile)
    {
        int shortestDistance = int.MaxValue;

        List<BaseTile> spawnTiles = m_spawnTiles[(int)teamIndex];
        for (int i = 0; i < spawnTiles.Count; i++)
        {
            int currentDistance = GetSafeDistanceBetweenTiles(type, tile, spawnTiles[i]);

            if (currentDistance < shortestDistance)
            {
                shortestDistance = currentDistance;
            }
        }

        return shortestDistance;
    }

    public static IEnumerable<BaseEntity> GetAllShips()
    {
        // Yields each still-in-game entity under HexWorld that has a HealthFacet. Because this is
        // an iterator, the scene is searched again each time the result is enumerated.
        HealthFacet[] healths = Singleton<HexWorld>.Instance.GetComponentsInChildren<HealthFacet>();
        for (int i = 0; i < healths.Length; i++)
        {
            if (!healths[i].m_base.IsStillInGame())
            {
                continue;
            }

            yield return healths[i].m_base;
        }
    }

    public static IEnumerable<BaseEntity> GetAllMines()
    {
        List<BaseEntity> result = new List<BaseEntity>();

        // Unlike GetAllShips, this builds the list at once, so the result reflects the scene at
        // call time.
        MineComponent[] mines = Singleton<HexWorld>.Instance.GetComponentsInChildren<MineComponent>();
        for (int i = 0; i < mines.Length; i++)
        {
            if (!mines[i].m_base.IsStillInGame())
            {
                continue;
            }

            result.Add(mines[i].m_base);
        }

        return result;
    }

    public static T GetBracketedPointValue<T>(int stat, T[] values)
    {
        // Stats past the end of the table use its last entry. Example: four values and stat 7 give
        // values[3].
        stat = Mathf.Min(stat, values.Length - 1);
        return values[stat];
    }

    public static int GetBandedPointValue(int stat, int[] values, int[] minimumLevel)
    {
        // Scans thresholds from the last one down and returns the value of the first threshold the
        // stat meets, so minimumLevel is expected in ascending order. Example: levels {0, 3, 6},
        // values {1, 2, 5} and stat 4 give 2; a stat below every level gives 0.
        for (int i = minimumLevel.Length - 1; i >= 0; i--)
        {
            if(stat >= minimumLevel[i])
            {
                return values[i];
            }
        }

        return 0;
    }

    /// <summary>
    /// Brute-force maximum-score assignment. It tries every set of min(rows, columns) rows, every
    /// equal-sized set of columns and every ordering of those columns, then returns the
    /// row-to-column map with the highest total. Only totals above 0 replace the empty result, so a
    /// matrix with no positive assignment returns an empty map, and ties keep the first one found.
    /// The work grows factorially with matchSize.
    /// </summary>
    public static Dictionary<int,int> MatrixSolver(int[,] scoreMatrix)
    {
        int bestScore = 0;
        Dictionary<int, int> bestResult = new Dictionary<int, int>();
        if(scoreMatrix.GetLength(0) == 0 || scoreMatrix.GetLength(1) == 0)
        {
            return bestResult;
        }
        int matchSize = Math.Min(scoreMatrix.GetLength(0), scoreMatrix.GetLength(1));

        foreach (var rowCombination in FindAllUnorderedCombinations(scoreMatrix.GetLength(0), matchSize))
        {
            foreach (var columnCombination in FindAllUnorderedCombinations(scoreMatrix.GetLength(1), matchSize))
            {
                // PermuteValues reorders columnCombination in place and yields that same array, so
                // each permutation is read into currentResult before the next one is produced.
                foreach (var permutedValues in PermuteValues(columnCombination, 0, 0, columnCombination.Length - 1))
                {
                    int currentScore = 0;
                    Dictionary<int, int> currentResult = new Dictionary<int, int>();

                    for (int i = 0; i < rowCombination.Length; i++)
                    {
                        currentResult[rowCombination[i]] = permutedValues[i];
                        currentScore += scoreMatrix[rowCombination[i], permutedValues[i]];
                    }

                    if(currentScore > bestScore)
                    {
                        bestScore = currentScore;
                        bestResult = currentResult;
                    }
                }
            }
        }

        return bestResult;
    }

    /// <summary>
    /// Enumerates index subsets of size numToChoose from 0 to numItems - 1 by advancing a stack
    /// like an odometer. Stack.ToArray returns the top first, so each subset comes in descending
    /// order. Example: numItems 3 and numToChoose 2 yield [1,0], [2,0], [2,1], then the stack
    /// empties and the loop breaks.
    /// </summary>
    private static IEnumerable<int[]> FindAllUnorderedCombinations(int numItems, int numToChoose)
    {
        Stack<int> itemsToConsider = new Stack<int>();
        for (int i = 0; i < numToChoose; i++)
        {
            itemsToConsider.Push(i);
        }

        while (true)
        {
            if (itemsToConsider.Count == numToChoose)
            {
                yield return itemsToConsider.ToArray();
            }
            else
            {
                break;
            }
            int newIndex = itemsToConsider.Pop() + 1;
            while (itemsToConsider.Count < numToChoose)
            {
                if (newIndex < numItems)
                {
                    itemsToConsider.Push(newIndex);
                    newIndex++;
                }
                else
                {
                    if (itemsToConsider.Count == 0)
                    {
                        break;
                    }
                    newIndex = itemsToConsider.Pop() + 1;
                }
            }
        }
    }

    /// <summary>
    /// Recursive swap permutation of rows[a + i] through rows[a + n]. Each position i takes every
    /// remaining value in turn while deeper levels permute the rest. Each swap is undone
    /// afterwards, so the array returns to its prior order before the next choice. At i == n the
    /// whole array is yielded.
    /// </summary>
    private static IEnumerable<int[]> PermuteValues(int[] rows, int a, int i, int n)
    {
        Action<int, int> SwapValues = delegate(int indexA, int indexB)
        {
            int temp = rows[indexA];
            rows[indexA] = rows[indexB];
            rows[indexB] = temp;
        };
        if (i == n)
        {
            yield return rows;
        }
        else
        {
            for (int j = i; j <= n; j++)
            {
                SwapValues(a + i, a + j);
                foreach (var permutedValues in PermuteValues(rows, a, i + 1, n))
                {
                    yield return permutedValues;
                }
                SwapValues(a + i, a + j);
            }
        }
    }

    /**********************/
    /* Properties         */
    /**********************/
    public static int NumVictoryPoints
    {
        get { return m_victoryPointTiles.Count; }
    }

    public static IEnumerable<ISelectable> GetAllSelectableObjectsWithAbilities()
    {
        // Cards are de-duplicated by prefab, so several copies of the same card in hand are
        // searched once; a prefab is marked only after its card has been yielded.
        HashSet<GameObject> includedCardPrefabs = new HashSet<GameObject>();
        foreach (var cardInstance in Singleton<GameManager>.Instance.PlayerTeam.Deck.GetHand())
        {
            if (cardInstance.m_card != null)
            {
                if (!includedCardPrefabs.Contains(cardInstance.m_prefab))
                {
                    Card card = cardInstance.m_card.GetComponent<Card>();
                    if (card != null && card.CanPerformAbilities())
                    {
                        yield return card;
                        includedCardPrefabs.Add(cardInstance.m_prefab);
                    }
                }
            }
        }

        // Every Unit under HexWorld whose CanPerformAbilities is true follows the cards.
        Unit[] units = Singleton<HexWorld>.Instance.GetComponentsInChildren<Unit>();
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i].CanPerformAbilities())
            {
                yield return units[i];
            }
        }
    }

    public static void DoLogicalMoves(GameActionBundle[][] bundles)
    {
        for (int i = 0; i < bundles.Length; i++)
        {
            for (int j = 0; j < bundles[i].Length; j++)
            {
                // Bundles and their actions run in order; UndoLogicalMoves reverses exactly this
                // order.
                bundles[i][j].PerformLogicalActions();
            }
        }
    }

    public static void UndoLogicalMoves(GameActionBundle[][] bundles)
    {
        // Undo runs the last bundle first and its last action first, so each undo sees the state
        // its action produced.
        for (int i = bundles.Length - 1; i >= 0; i--)
        {
            for (int j = bundles[i].Length - 1; j >= 0; j--)
            {
                bundles[i][j].UndoLogicalActions();
            }
        }
    }

    public static bool IsCardValid(CardInstance card)
    {
        // A card counts only if it has not been used and still has a card object.
        return !card.m_used && card.m_card != null;
    }

    public static bool IsEntityValid(BaseEntity entity)
    {
        // Only entities of the current player team that are still in game qualify.
        return entity.Team == Singleton<GameManager>.Instance.PlayerTeam && entity.IsStillInGame() == true;
    }

    public static void WriteStartTurnLog()
    {
        // Writes into AITurnState.CurrentLog, which Think must already have created.
        AITurnState.CurrentLog.AppendFormat("Action Points: {0}\n", Singleton<GameManager>.Instance.CurrentActionPoints);
        AITurnState.CurrentLog.AppendLine("Cards: ");
        foreach (var card in Singleton<GameManager>.Instance.PlayerTeam.Deck.GetHand())
        {
            AITurnState.CurrentLog.AppendLine("     " + card.CardItemId.ToString());
        }
    }

    public static int GetScorePotential(GameTeam team)
    {
        int result = 0;
        // Counts victory point tiles whose static blocker belongs to the team.
        foreach (var tile in m_victoryPointTiles)
        {
            if (tile.StaticBlocker != null && tile.StaticBlocker.Team == team)
            {
                ++result;
            }
        }
        return result;
    }

    public static bool CouldEntityMoveOntoTile(BaseEntity entity, BaseTile tile)
    {
        if(!entity.IsStillInGame())
        {
            return false;
        }
        // Unreachable tiles give int.MaxValue, so they never fall within the entity's Movement
        // stat.
        return AIUtils.GetSafeDistanceBetweenTiles(AIUtils.GetMovementType(entity.GetCopyOfPathfindingInfo()), entity.Tile, tile) <= entity.GetStatTotal(BaseObject.Category.Movement);
    }

    public static BackendPlayer.AIType GetDifficulty()
    {
        // Difficulty is read from the mode header's player entry keyed by the current team's
        // AccountId.
        return Singleton<GameManager>.Instance.Mode.Header.Players[Singleton<GameManager>.Instance.PlayerTeam.AccountId].AI;
    }

    public static bool IsDifficultyAtLeast(BackendPlayer.AIType difficulty)
    {
        // Compares the underlying enum values, so difficulty ranks follow their declared values.
        return GetDifficulty() >= difficulty;
    }

    public static bool IsVictoryImminent()
    {
        // True when current points plus every victory point tile plus one reach PointsToWin.
        // Example: PointsToWin 10, 6 points and 3 tiles give 10, so the result is true.
        return Singleton<GameManager>.Instance.PlayerTeam.VictoryPoints + NumVictoryPoints + 1 >= Singleton<GameManager>.Instance.Mode.Header.PointsToWin;
    }

    public static bool IsDefeatImminent()
    {
        // The same test, applied to EnemyTeam's points.
        return Singleton<GameManager>.Instance.EnemyTeam.VictoryPoints + NumVictoryPoints + 1 >= Singleton<GameManager>.Instance.Mode.Header.PointsToWin;
    }
}
