/*
 * Takes an entity off the board as an undoable action. The logical half detaches it from its tile
 * and its team's ship list and disables its collider; the visual half deactivates its game object.
 * The entity and its tile are cached so the undo can put both back.
 */
using System.IO;
using UnityEngine;

public class GameActionRemoveEntity : GameAction, IEntityAction
{
    private int m_removedEntityID;
    public BaseEntity m_entity;
    public BaseTile m_tile;

    public GameActionRemoveEntity(int removedEntityID)
        : base(-1, -1, null)
    {
        this.m_removedEntityID = removedEntityID;
    }

    public GameActionRemoveEntity(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        : base(serializerVersion, turnSaveVersion, reader)
    {
        this.m_removedEntityID = reader.ReadInt32();
    }

    public int PrimaryEntityID
    {
        get
        {
            return this.m_removedEntityID;
        }
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(this.m_removedEntityID);
    }

    public override int[] PerformLogicalAction()
    {
        this.m_entity = BaseEntity.GetEntityFromID(this.m_removedEntityID);
        // The tile is saved before Tile is cleared, because both the undo and the returned index
        // depend on it.
        this.m_tile = this.m_entity.Tile;
        this.m_entity.Tile = null;
        this.m_entity.Team.Ships.Remove(m_entity.gameObject);
        // Colliders are optional; entities without one skip this step, both here and in the undo.
        if (this.m_entity.gameObject.GetComponent<Collider>() != null)
        {
            this.m_entity.gameObject.GetComponent<Collider>().enabled = false;
        }
        base.ActionCompleted = true;
        return new int[] { this.m_tile.Index };
    }

    public override void PerformVisualAction()
    {
        this.m_entity.gameObject.SetActive(false);
        base.VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        GameObject gameobject = this.m_entity.gameObject;
        gameobject.SetActive(true);
        base.VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        this.m_entity.Tile = this.m_tile;
        this.m_entity.Team.Ships.Add(this.m_entity.gameObject);
        if (this.m_entity.gameObject.GetComponent<Collider>() != null)
        {
            this.m_entity.gameObject.GetComponent<Collider>().enabled = true;
        }
        base.ActionCompleted = false;
    }
}
