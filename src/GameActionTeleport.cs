/*
 * Moves one entity to a destination tile as an undoable game action with separate logical and
 * visual halves. The logical step records the entity's tile and rotation before changing its tile,
 * and the visual and undo steps use that record. PerformLogicalAction must therefore run first on
 * each instance, including ones read from a stream. Only the entity GUID and the two tile indices
 * are serialized.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GameActionTeleport : GameAction, IEntityAction, IMoveAction
{
    public int m_targetID;
    public int m_originTileID;
    public int m_destinationTileID;

    private BaseTile m_originalLocation;
    private Quaternion m_originalFacing;

    /// <summary>
    /// Built live with -1 versions and no reader. The stream constructor reads fields in the order
    /// WriteToStream writes them.
    /// </summary>
    public GameActionTeleport(BaseEntity target, BaseTile originTile, BaseTile destinationTile)
        :base(-1,-1,null)
    {
        m_targetID = target.GUID;
        m_originTileID = originTile.Index;
        m_destinationTileID = destinationTile.Index;
    }

    public GameActionTeleport(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        :base(serializerVersion, turnSaveVersion, reader)
    {
        m_targetID = reader.ReadInt32();
        m_originTileID = reader.ReadInt32();
        m_destinationTileID = reader.ReadInt32();
    }

    public int PrimaryEntityID
    {
        get { return m_targetID; }
    }

    public int StartTileIndex
    {
        get { return m_originTileID; }
    }

    public int EndTileIndex
    {
        get { return m_destinationTileID; }
    }

    public override IEnumerable<int> GetEffectedBaseEntities()
    {
        yield return m_targetID;
    }

    public override int[] PerformLogicalAction()
    {
        BaseEntity entity = BaseEntity.GetEntityFromID(m_targetID);
        BaseTile destination = HexWorld.Instance.Tiles[m_destinationTileID];

        m_originalFacing = entity.m_logicalRotation;
        m_originalLocation = entity.Tile;
        entity.Tile = destination;
        ActionCompleted = true;
        // Reports as touched the tile the entity was actually on, which can differ from
        // m_originTileID, and the destination.
        return new int[] { m_originalLocation.Index, m_destinationTileID };
    }

    public override void PerformVisualAction()
    {
        BaseEntity entity = BaseEntity.GetEntityFromID(m_targetID);
        BaseTile destination = HexWorld.Instance.Tiles[m_destinationTileID];

        entity.transform.position = destination.transform.position;
        entity.SetVerticalOffsetPosition(destination);
        // Blocking entities carry the impending upgrade effect from the old tile to the new one;
        // undo moves it back.
        if (entity.IsBlocking())
        {
            m_originalLocation.DestroyImpendingUpgradeEffect();
            HexWorld.Instance.Tiles[m_destinationTileID].CreateImpendingUpgradeEffect(true);
        }

        VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        BaseEntity entity = BaseEntity.GetEntityFromID(m_targetID);

        entity.transform.position = m_originalLocation.transform.position;
        entity.transform.rotation = m_originalFacing;
        if (entity.IsBlocking())
        {
            HexWorld.Instance.Tiles[m_destinationTileID].DestroyImpendingUpgradeEffect();
            m_originalLocation.CreateImpendingUpgradeEffect(false);
        }
        VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        BaseEntity entity = BaseEntity.GetEntityFromID(m_targetID);
        BaseTile destination = HexWorld.Instance.Tiles[m_destinationTileID];

        // Restores tile and logical rotation from the values captured when the action ran, not
        // from m_originTileID.
        entity.Tile = m_originalLocation;
        entity.m_logicalRotation = m_originalFacing;
        ActionCompleted = false;
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        // Order must match the stream constructor.
        base.WriteToStream(writer);
        writer.Write(m_targetID);
        writer.Write(m_originTileID);
        writer.Write(m_destinationTileID);
    }
}
