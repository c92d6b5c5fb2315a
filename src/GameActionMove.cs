/*
 * Moves one entity between two tiles as an undoable game action split into logical and visual
 * halves. PerformLogicalAction finds the path, sets the facing and tile, and may strip rumjets. It
 * also caches the mover, the original and final rotation and a rumjet flag that the visual and
 * undo methods reuse, so it must run before any of them. The path is serialized, while the stream
 * constructor rebuilds the IDs, tiles, push flag and pathfinding settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameActionMove : GameAction, IEntityAction, IMoveAction
{
    public int m_source;
    public int m_destination;
    public int m_moverID;
    public PathfindingInfo m_movementInfo;
    public bool m_pushMovement;
    /// <summary>
    /// Set by PerformLogicalAction. Before that it is null, and WriteToStream then writes an empty
    /// path.
    /// </summary>
    public Stack<BaseTile> m_currentPath;
    private BaseEntity m_mover;
    private Quaternion m_originalRotation;
    public Quaternion m_finalRotation;
    /// <summary>
    /// True only when this move removed rumjets, so the visual and undo steps replay or reverse
    /// exactly that removal.
    /// </summary>
    public bool m_destroyedRumjetComponent;

    public GameActionMove(int sourceTile, int destinationTile, int moverID, PathfindingInfo moverPathfindingInfo, bool pushMovement)
        : base(-1, -1, null)
    {
        this.m_source = sourceTile;
        this.m_destination = destinationTile;
        this.m_moverID = moverID;
        this.m_movementInfo = moverPathfindingInfo;
        this.m_pushMovement = pushMovement;
    }

    public GameActionMove(int serializerVersion, int turnSaveVersion, BinaryReader reader) : base(serializerVersion, turnSaveVersion, reader)
    {
        this.m_source = reader.ReadInt32();
        this.m_destination = reader.ReadInt32();
        this.m_moverID = reader.ReadInt32();
        this.m_pushMovement = reader.ReadBoolean();
        this.m_movementInfo = new PathfindingInfo(serializerVersion, turnSaveVersion, reader);
        // Newer streams carry the path written by WriteToStream: a count followed by that many
        // 16-bit tile indices. It is read here so the reader ends past this record.
        if (serializerVersion >= 0x1d)
        {
            int capacity = reader.ReadInt32();
            List<ushort> list = new List<ushort>();
            while (capacity > 0)
            {
                list.Add(reader.ReadUInt16());
                capacity--;
            }
        }
    }

    public int PrimaryEntityID
    {
        get
        {
            return this.m_moverID;
        }
    }

    public int StartTileIndex
    {
        get
        {
            return this.m_source;
        }
    }

    public int EndTileIndex
    {
        get
        {
            return this.m_destination;
        }
    }

    public override IEnumerable<int> GetEffectedBaseEntities()
    {
        yield return m_moverID;
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(this.m_source);
        writer.Write(this.m_destination);
        writer.Write(this.m_moverID);
        writer.Write(this.m_pushMovement);
        this.m_movementInfo.WriteToStream(writer);
        List<ushort> list = new List<ushort>();
        // The path is written as the source tile followed by the remaining stack tiles in pop
        // order, each cast to 16 bits.
        if (this.m_currentPath != null)
        {
            list.Add((ushort) this.m_source);
            list.AddRange(this.m_currentPath.Select<BaseTile, ushort>((Func<BaseTile, ushort>) (t => (ushort) t.TileIndex)).ToList<ushort>());
        }
        writer.Write(list.Count);
        using (List<ushort>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ushort current = enumerator.Current;
                writer.Write(current);
            }
        }
    }

    public override int[] PerformLogicalAction()
    {
        this.m_mover = BaseEntity.GetEntityFromID(this.m_moverID);
        this.m_originalRotation = this.m_mover.m_logicalRotation;
        BaseTile startTile = Singleton<HexWorld>.Instance.Tiles[this.m_source];
        BaseTile endTile = Singleton<HexWorld>.Instance.Tiles[this.m_destination];
        this.m_currentPath = PathfindingUtil.FindPath(startTile, endTile, this.m_movementInfo);
        BaseTile[] array = new BaseTile[this.m_currentPath.Count];
        this.m_currentPath.CopyTo(array, 0);
        // Stack.CopyTo copies in pop order, so this takes the tile popped just before the last
        // one; pop order A, B, C gives B. With one tile or none, the start tile is used instead.
        BaseTile previousToEndTile = (array.Length <= 1) ? startTile : array[(array.Length - 1) - 1];
        // The direction between the end tile and the tile before it drives the final facing.
        HexDirection moveDirection = Singleton<HexWorld>.Instance.HexDirectionBetweenTiles(endTile, previousToEndTile);
        this.m_finalRotation = this.m_mover.m_logicalRotation;
        // Push moves keep the mover's current facing and leave rumjets in place; only non-push
        // moves turn the mover and strip rumjets.
        if (!this.m_pushMovement)
        {
            this.m_finalRotation = Quaternion.LookRotation(HexWorld.GetCorrectFinalFacing(moveDirection, false, this.m_mover.GetTeamIndex()), endTile.transform.up);
            this.m_mover.m_logicalRotation = this.m_finalRotation;
            RumjetComponent rumjet = this.m_mover.GetComponent<RumjetComponent>();
            if ((rumjet != null) && rumjet.HasRumjets)
            {
                this.m_destroyedRumjetComponent = true;
                rumjet.LogicallyRemoveRumjets();
            }
        }
        // Drops the top entry of the stored path before the path can be serialized.
        this.m_currentPath.Pop();
        this.m_mover.Tile = Singleton<HexWorld>.Instance.Tiles[this.m_destination];
        base.ActionCompleted = true;
        return new int[] { this.m_source, this.m_destination };
    }

    public override void PerformVisualAction()
    {
        this.m_mover.transform.position = Singleton<HexWorld>.Instance.Tiles[this.m_destination].transform.position;
        // The rotation is snapped only when it is off by 5 degrees or more; smaller differences
        // are left as they are.
        if (Quaternion.Angle(this.m_mover.transform.rotation, this.m_finalRotation) >= 5f)
        {
            this.m_mover.transform.rotation = this.m_finalRotation;
        }
        this.m_mover.SetVerticalOffsetPosition(Singleton<HexWorld>.Instance.Tiles[this.m_destination]);
        // For blocking movers, the impending-upgrade effect follows the mover from source to
        // destination, and the visual undo moves it back with false.
        if (this.m_mover.IsBlocking())
        {
            Singleton<HexWorld>.Instance.Tiles[this.m_source].DestroyImpendingUpgradeEffect();
            Singleton<HexWorld>.Instance.Tiles[this.m_destination].CreateImpendingUpgradeEffect(true);
        }
        if (this.m_destroyedRumjetComponent)
        {
            this.m_mover.GetComponent<RumjetComponent>().VisuallyRemoveRumjets();
        }
        base.VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        if (this.m_destroyedRumjetComponent)
        {
            this.m_mover.GetComponent<RumjetComponent>().VisuallyGiveRumjets();
        }
        this.m_mover.transform.position = Singleton<HexWorld>.Instance.Tiles[this.m_source].transform.position;
        // Unlike PerformVisualAction, the visual undo restores the rotation without the angle
        // threshold.
        this.m_mover.transform.rotation = this.m_originalRotation;
        this.m_mover.SetVerticalOffsetPosition(Singleton<HexWorld>.Instance.Tiles[this.m_source]);
        if (this.m_mover.IsBlocking())
        {
            Singleton<HexWorld>.Instance.Tiles[this.m_destination].DestroyImpendingUpgradeEffect();
            Singleton<HexWorld>.Instance.Tiles[this.m_source].CreateImpendingUpgradeEffect(false);
        }
        base.VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        // Logical undo reverses the tile, rotation and rumjets but keeps m_finalRotation and the
        // path; a later PerformLogicalAction recomputes both.
        this.m_mover.Tile = Singleton<HexWorld>.Instance.Tiles[this.m_source];
        this.m_mover.m_logicalRotation = this.m_originalRotation;
        if (this.m_destroyedRumjetComponent)
        {
            this.m_mover.GetComponent<RumjetComponent>().LogicallyAddRumjets();
        }
        base.ActionCompleted = false;
    }
}
