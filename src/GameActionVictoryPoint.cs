/*
 * Adds points to a team's score as an undoable action. Logical VictoryPoints and displayed
 * VisualVictoryPoints are changed in separate perform and undo halves. The visual half also
 * updates the player's score display and removes the tile's impending upgrade effect, which undo
 * recreates.
 */
using UnityEngine;
using System.IO;

public class GameActionVictoryPoint : GameAction
{
    public int m_teamIndex;
    public int m_tileIndex;
    public int m_pointsAwarded;
    public int m_capturingEntity;

    public GameActionVictoryPoint(int teamIndex, int tileIndex, int pointsAwarded, int capturingEntity)
        :base(-1,-1,null)
    {
        m_teamIndex = teamIndex;
        m_tileIndex = tileIndex;
        m_pointsAwarded = pointsAwarded;
        m_capturingEntity = capturingEntity;
    }

    public GameActionVictoryPoint(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        :base(serializerVersion, turnSaveVersion, reader)
    {
        m_teamIndex = reader.ReadInt32();
        m_tileIndex = reader.ReadInt32();
        m_pointsAwarded = reader.ReadInt32();
        m_capturingEntity = reader.ReadInt32();
    }

    public override int[] PerformLogicalAction()
    {
        // The team index must be valid for Teams; every step looks up the same team.
        GameTeam team = GameManager.Instance.Teams[m_teamIndex];
        team.VictoryPoints += m_pointsAwarded;
        ActionCompleted = true;
        // Reports the scoring tile as touched.
        return new int[] { m_tileIndex };
    }

    public override void PerformVisualAction()
    {
        GameTeam team = GameManager.Instance.Teams[m_teamIndex];
        // Displayed points change only here and in UndoVisualAction, so the shown score lags the
        // logical one until the visual step runs.
        team.VisualVictoryPoints += m_pointsAwarded;
        UIManager.Instance.GetPlayerInfo(m_teamIndex).UpdateScore(team.VisualVictoryPoints);
        HexWorld.Instance.Tiles[m_tileIndex].DestroyImpendingUpgradeEffect();
        VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        GameTeam team = GameManager.Instance.Teams[m_teamIndex];
        team.VisualVictoryPoints -= m_pointsAwarded;
        UIManager.Instance.GetPlayerInfo(m_teamIndex).UpdateScore(team.VisualVictoryPoints);
        HexWorld.Instance.Tiles[m_tileIndex].CreateImpendingUpgradeEffect(false);
        VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        GameTeam team = GameManager.Instance.Teams[m_teamIndex];
        team.VictoryPoints -= m_pointsAwarded;
        ActionCompleted = false;
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        // Field order matches the stream constructor.
        base.WriteToStream(writer);
        writer.Write(m_teamIndex);
        writer.Write(m_tileIndex);
        writer.Write(m_pointsAwarded);
        writer.Write(m_capturingEntity);
    }
}
