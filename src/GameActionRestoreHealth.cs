/*
 * Raises an entity's health by a fixed amount as an undoable action, optionally naming a healer.
 * Only the two IDs and the amount are serialized. The health before and after is captured when
 * PerformLogicalAction runs, and those values then drive the visible health and the undo.
 */
using System.IO;
using UnityEngine;

public class GameActionRestoreHealth : GameAction, IEntityAction, ISupportAction
{
    public int m_healedEntityID;
    public int m_healerEntityID;
    public int m_amount;
    public int m_originalHealth;
    public int m_newHealth;
    private BaseEntity m_ship;
    private HealthFacet m_healthFacet;

    public GameActionRestoreHealth(int healedEntityID, int healerEntityID, int amount)
        : base(-1, -1, null)
    {
        this.m_healedEntityID = healedEntityID;
        this.m_healerEntityID = healerEntityID;
        this.m_amount = amount;
    }

    public GameActionRestoreHealth(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        : base(serializerVersion, turnSaveVersion, reader)
    {
        this.m_healedEntityID = reader.ReadInt32();
        this.m_healerEntityID = reader.ReadInt32();
        this.m_amount = reader.ReadInt32();
    }

    public int PrimaryEntityID
    {
        get
        {
            return this.m_healedEntityID;
        }
    }

    public int SupportingEntityID
    {
        get
        {
            return this.m_healerEntityID;
        }
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(this.m_healedEntityID);
        writer.Write(this.m_healerEntityID);
        writer.Write(this.m_amount);
    }

    public override int[] PerformLogicalAction()
    {
        this.m_ship = BaseEntity.GetEntityFromID(this.m_healedEntityID);
        this.m_healthFacet = this.m_ship.GetComponent<HealthFacet>();
        this.m_originalHealth = this.m_healthFacet.Health;
        this.m_healthFacet.Health = this.m_originalHealth + this.m_amount;
        // The new health is read back from the facet rather than computed, so VisibleHealth later
        // shows whatever value the Health setter stored.
        this.m_newHealth = this.m_healthFacet.Health;
        base.ActionCompleted = true;
        // A healer ID of -1 or below means there is no healer, and only the healed entity's tile
        // is returned; otherwise both tiles are returned.
        if (this.m_healerEntityID > -1)
        {
            return new int[] { this.m_ship.Tile.Index, BaseEntity.GetEntityFromID(this.m_healerEntityID).Tile.Index };
        }
        return new int[] { this.m_ship.Tile.Index };
    }

    public override void PerformVisualAction()
    {
        this.m_healthFacet.VisibleHealth = this.m_newHealth;
        base.VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        this.m_healthFacet.VisibleHealth = this.m_originalHealth;
        base.VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        HealthFacet healthFacet = this.m_ship.GetComponent<HealthFacet>();
        // The undo writes back the saved health instead of subtracting the amount, so it reverses
        // whatever the setter did with the sum.
        healthFacet.Health = this.m_originalHealth;
        base.ActionCompleted = false;
    }
}
