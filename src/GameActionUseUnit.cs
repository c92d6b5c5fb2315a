/*
 * Spends uses of one action category on a unit as an undoable action. The logical step subtracts
 * m_amount from the entity's availability for that category, and undo adds it back. The visual
 * steps only ask the entity's components to refresh their visible status.
 */
using UnityEngine;
using System.IO;

public class GameActionUseUnit : GameAction, IEntityAction
{
    private int m_unitGUID;
    private UnitActionCategory m_category;
    private int m_amount;

    public GameActionUseUnit(int unitGUID, UnitActionCategory category, int amount) : base(-1,-1,null)
    {
        m_unitGUID = unitGUID;
        m_category = category;
        m_amount = amount;
    }

    /// <summary>
    /// Convenience constructor spending one use, as UnitAbility does for each category.
    /// </summary>
    public GameActionUseUnit(int unitGUID, UnitActionCategory category) : this(unitGUID, category, 1) { }

    public GameActionUseUnit(int serializerVersion, int turnSaveVersion, BinaryReader reader): base(serializerVersion, turnSaveVersion, reader)
    {
        m_unitGUID = reader.ReadInt32();
        m_category = (UnitActionCategory)reader.ReadInt32();
        m_amount = reader.ReadInt32();
    }

    public int PrimaryEntityID
    {
        get { return m_unitGUID; }
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(m_unitGUID);
        writer.Write((int)m_category);
        writer.Write(m_amount);
    }

    public override int[] PerformLogicalAction()
    {
        BaseEntity entity = BaseEntity.GetEntityFromID(m_unitGUID);
        // A negative amount grants uses instead of spending them.
        entity.m_currentActionAvailability[m_category] -= m_amount;
        ActionCompleted = true;
        
        // Only a grant reports the unit's tile as touched; a spend returns an empty array.
        if (m_amount < 0)
        {
            return new int[] { entity.Tile.Index };
        }
        return new int[0];
    }

    public override void PerformVisualAction()
    {
        BaseEntity entity = BaseEntity.GetEntityFromID(m_unitGUID);
        entity.gameObject.BroadcastMessage("UpdateVisibleStatus", SendMessageOptions.DontRequireReceiver);
        VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        BaseEntity entity = BaseEntity.GetEntityFromID(m_unitGUID);
        entity.gameObject.BroadcastMessage("UpdateVisibleStatus", SendMessageOptions.DontRequireReceiver);
        VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        BaseEntity entity = BaseEntity.GetEntityFromID(m_unitGUID);
        entity.m_currentActionAvailability[m_category] += m_amount;
        ActionCompleted = false;
    }
}
