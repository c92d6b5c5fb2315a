/*
 * Networked action in which one entity gives rumjets to another. Both entity ids are written after
 * the base data and read back in the same order. PerformLogicalAction looks up the receiver's
 * RumjetComponent and caches it, and the visual and undo methods act on that cached component.
 */
using System;
using System.IO;

public class GameActionRumjet : GameAction, IEntityAction, ISupportAction
{
    public int m_rumjetGiverEntityID;
    public int m_rumjetReceiverEntityID;

    /// <summary>
    /// Set only by PerformLogicalAction, so the visual and undo calls must come after it.
    /// </summary>
    private RumjetComponent m_rumjet;

    public GameActionRumjet(int giverEntityID, int receiverEntityID) : base(-1, -1, null)
    {
        m_rumjetGiverEntityID = giverEntityID;
        m_rumjetReceiverEntityID = receiverEntityID;
    }

    //This is what gets used on the receiving computer
    public GameActionRumjet(int serializerVersion, int turnSaveVersion, BinaryReader reader)
       : base(serializerVersion, turnSaveVersion, reader)
    {
        // Must match WriteToStream: giver id first, then receiver id.
        m_rumjetGiverEntityID = reader.ReadInt32();
        m_rumjetReceiverEntityID = reader.ReadInt32();
    }

    /// <summary>
    /// The receiver is the primary entity and the giver is the supporting one.
    /// </summary>
    public int PrimaryEntityID { get { return m_rumjetReceiverEntityID; } }
    public int SupportingEntityID { get { return m_rumjetGiverEntityID; } }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(m_rumjetGiverEntityID);
        writer.Write(m_rumjetReceiverEntityID);
    }

    public override int[] PerformLogicalAction()
    {
        m_rumjet = BaseEntity.GetComponentFromID<RumjetComponent>(m_rumjetReceiverEntityID);
        m_rumjet.LogicallyAddRumjets();
        ActionCompleted = true;

        // Returns the affected tile indices, the receiver's tile first, then the giver's.
        return new int[] { m_rumjet.m_base.Tile.Index, BaseEntity.GetEntityFromID(m_rumjetGiverEntityID).Tile.Index };
    }

    public override void PerformVisualAction()
    {
        m_rumjet.VisuallyGiveRumjets();
        VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        m_rumjet.VisuallyRemoveRumjets();
        VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        m_rumjet.LogicallyRemoveRumjets();
        ActionCompleted = false;
    }
}
