/*
 * Moves several entities to new tiles in one undoable action, recording each entity's target tile
 * and current tile by ID at construction. The perform halves walk the target list in order, and
 * the undo halves walk the original list. An arrangement is therefore restored from the saved IDs
 * rather than from the world's current state. Both lists are serialized under one shared count,
 * and VerifyAllEntitiesToTiles tests that the targets reshuffle exactly the tiles the entities
 * already hold.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class GameActionMultipleSwaps : GameAction
{
    /// <summary>
    /// Pairs of entity GUID and target tile index, in the order given to the constructor.
    /// </summary>
    public List<Tuple<int, int>> m_rearrangementIDs;
    /// <summary>
    /// Pairs of entity GUID and the tile index it held when the action was built, in the same
    /// length and order as the targets.
    /// </summary>
    public List<Tuple<int, int>> m_originalArrangementIDs;

    public GameActionMultipleSwaps(List<Tuple<BaseEntity, BaseTile>> rearrangeList)
        : base(-1, -1, null)
    {
        this.m_rearrangementIDs = new List<Tuple<int, int>>();
        this.m_originalArrangementIDs = new List<Tuple<int, int>>();
        foreach (Tuple<BaseEntity, BaseTile> tuple in rearrangeList)
        {
            this.m_rearrangementIDs.Add(new Tuple<int, int>(tuple.First.GUID, tuple.Second.Index));
            // The current tile must be read here, before any move, since it is the only record the
            // undo has of where the entity started.
            this.m_originalArrangementIDs.Add(new Tuple<int, int>(tuple.First.GUID, tuple.First.Tile.Index));
        }
    }

    public GameActionMultipleSwaps(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        : base(serializerVersion, turnSaveVersion, reader)
    {
        this.m_rearrangementIDs = new List<Tuple<int, int>>();
        this.m_originalArrangementIDs = new List<Tuple<int, int>>();
        // One count covers both lists, which WriteToStream writes back to back: all target pairs,
        // then all original pairs.
        int swapCount = reader.ReadInt32();
        for (int i = 0; i < swapCount; i++)
        {
            this.m_rearrangementIDs.Add(new Tuple<int, int>(reader.ReadInt32(), reader.ReadInt32()));
        }
        for (int j = 0; j < swapCount; j++)
        {
            this.m_originalArrangementIDs.Add(new Tuple<int, int>(reader.ReadInt32(), reader.ReadInt32()));
        }
    }

    public int PrimaryEntityID
    {
        get
        {
            // Requires at least one pair; the first listed entity stands for the whole action.
            return this.m_rearrangementIDs[0].First;
        }
    }

    public override IEnumerable<int> GetEffectedBaseEntities()
    {
        foreach (Tuple<int, int> rearrangePair in m_rearrangementIDs)
        {
            yield return rearrangePair.First;
        }
        yield break;
    }

    public override int[] PerformLogicalAction()
    {
        List<int> list = new List<int>();
        foreach (Tuple<int, int> tuple in this.m_rearrangementIDs)
        {
            list.Add(tuple.Second);
            BaseEntity entityFromID = BaseEntity.GetEntityFromID(tuple.First);
            BaseTile tile = Singleton<HexWorld>.Instance.Tiles[tuple.Second];
            // Any entity already on the target tile is cleared from it first. In a swap of A on
            // tile 1 and B on tile 2, placing A clears B from tile 2, and B gets tile 1 when its
            // own pair is reached later in the loop.
            if (tile.StaticBlocker != null)
            {
                tile.StaticBlocker.Tile = null;
            }
            entityFromID.Tile = tile;
        }
        base.ActionCompleted = true;
        // Returns the target tile indices in list order.
        return list.ToArray();
    }

    public override void PerformVisualAction()
    {
        foreach (Tuple<int, int> tuple in this.m_rearrangementIDs)
        {
            BaseEntity entityFromID = BaseEntity.GetEntityFromID(tuple.First);
            BaseTile tile2 = Singleton<HexWorld>.Instance.Tiles[tuple.Second];
            entityFromID.transform.position = tile2.transform.position;
            entityFromID.SetVerticalOffsetPosition(tile2);
            // The effect is destroyed and recreated on the target tile only; the tile the entity
            // left is not touched here.
            if (entityFromID.IsBlocking())
            {
                Singleton<HexWorld>.Instance.Tiles[tile2.Index].DestroyImpendingUpgradeEffect();
                Singleton<HexWorld>.Instance.Tiles[tile2.Index].CreateImpendingUpgradeEffect(true);
            }
        }
        base.VisualActionCompleted = true;
    }

    public override void UndoLogicalAction()
    {
        foreach (Tuple<int, int> tuple in this.m_originalArrangementIDs)
        {
            BaseEntity entityFromID = BaseEntity.GetEntityFromID(tuple.First);
            BaseTile tile = Singleton<HexWorld>.Instance.Tiles[tuple.Second];
            // The logical undo applies the same clear-then-place steps to the original tiles.
            if (tile.StaticBlocker != null)
            {
                tile.StaticBlocker.Tile = null;
            }
            entityFromID.Tile = tile;
        }
        base.ActionCompleted = false;
    }

    public override void UndoVisualAction()
    {
        foreach (Tuple<int, int> tuple in this.m_originalArrangementIDs)
        {
            BaseEntity entityFromID = BaseEntity.GetEntityFromID(tuple.First);
            BaseTile tile = Singleton<HexWorld>.Instance.Tiles[tuple.Second];
            entityFromID.transform.position = tile.transform.position;
            entityFromID.SetVerticalOffsetPosition(tile);
            if (entityFromID.IsBlocking())
            {
                tile.DestroyImpendingUpgradeEffect();
                tile.CreateImpendingUpgradeEffect(false);
            }
        }
        base.VisualActionCompleted = false;
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(this.m_rearrangementIDs.Count);
        using (List<Tuple<int, int>>.Enumerator enumerator = this.m_rearrangementIDs.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Tuple<int, int> current = enumerator.Current;
                writer.Write(current.First);
                writer.Write(current.Second);
            }
        }
        using (List<Tuple<int, int>>.Enumerator enumerator2 = this.m_originalArrangementIDs.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                Tuple<int, int> current2 = enumerator2.Current;
                writer.Write(current2.First);
                writer.Write(current2.Second);
            }
        }
    }

    private bool VerifyAllEntitiesToTiles()
    {
        List<int> list = new List<int>();
        foreach (Tuple<int, int> tuple in this.m_rearrangementIDs)
        {
            // Fails if an entity already stands on its target or if two entities share a target.
            if (BaseEntity.GetEntityFromID(tuple.First).Tile.Index == tuple.Second)
            {
                return false;
            }
            if (list.Contains(tuple.Second))
            {
                return false;
            }
            list.Add(tuple.Second);
        }
        // Every entity's current tile must also be among the targets, so the move only reshuffles
        // the occupied tiles, with none left empty and none added.
        foreach (Tuple<int, int> tuple2 in this.m_rearrangementIDs)
        {
            if (!list.Contains(BaseEntity.GetEntityFromID(tuple2.First).Tile.Index))
            {
                return false;
            }
        }
        return true;
    }
}
