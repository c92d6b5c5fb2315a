/*
 * Turns a sentry entity to face an entity it has spotted, as an undoable action.
 * PerformLogicalAction resolves both entities and their tiles from their GUIDs, then saves the old
 * logical rotation and applies the new one. The visual and undo methods reuse these cached values,
 * so the logical step must run first.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameActionSentry : GameAction
{
    private int m_sentryEntityGUID;
    private int m_spottedEntityGUID;
    private BaseEntity m_sentryEntity;
    private BaseTile m_sentryTile;
    private BaseEntity m_spottedEntity;
    private BaseTile m_spottedEntityTile;
    public Quaternion m_newRotation = Quaternion.identity;
    private Quaternion m_originalRotation = Quaternion.identity;

    public GameActionSentry(int sentryEntityGUID, int spottedEntityGUID)
        : base(-1, -1, null)
    {
        this.m_sentryEntityGUID = sentryEntityGUID;
        this.m_spottedEntityGUID = spottedEntityGUID;
    }

    public GameActionSentry(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        : base(serializerVersion, turnSaveVersion, reader)
    {
        this.m_sentryEntityGUID = reader.ReadInt32();
        this.m_spottedEntityGUID = reader.ReadInt32();
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(this.m_sentryEntityGUID);
        writer.Write(this.m_spottedEntityGUID);
    }

    public override int[] PerformLogicalAction()
    {
        m_sentryEntity = BaseEntity.GetEntityFromID(m_sentryEntityGUID);
        m_sentryTile = m_sentryEntity.Tile;
        m_spottedEntity = BaseEntity.GetEntityFromID(m_spottedEntityGUID);
        m_spottedEntityTile = m_spottedEntity.Tile;
        // The direction is taken between the spotted entity's tile and the sentry's tile. The
        // facing helper is called with true here, where the move action passes false.
        HexDirection moveDirection = Singleton<HexWorld>.Instance.HexDirectionBetweenTiles(m_spottedEntityTile, m_sentryTile);
        m_newRotation = Quaternion.LookRotation(HexWorld.GetCorrectFinalFacing(moveDirection, true, m_sentryEntity.GetTeamIndex()), m_sentryTile.transform.up);
        m_originalRotation = m_sentryEntity.m_logicalRotation;
        m_sentryEntity.m_logicalRotation = m_newRotation;
        base.ActionCompleted = true;
        // Returns the sentry's tile and the spotted entity's tile.
        return new int[] { this.m_sentryTile.Index, this.m_spottedEntityTile.Index };
    }

    public override IEnumerable<int> GetEffectedBaseEntities()
    {
        // Only the spotted entity is reported as affected, not the sentry that turns.
        yield return m_spottedEntityGUID;
    }

    public override void PerformVisualAction()
    {
        // The sentry turns visually only when off by 5 degrees or more; the visual undo restores
        // the saved rotation without that threshold.
        if (Quaternion.Angle(this.m_sentryEntity.transform.rotation, this.m_newRotation) >= 5f)
        {
            this.m_sentryEntity.transform.rotation = this.m_newRotation;
        }
        base.VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        this.m_sentryEntity.transform.rotation = this.m_originalRotation;
        base.VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        this.m_sentryEntity.m_logicalRotation = this.m_originalRotation;
        base.ActionCompleted = false;
    }
}
