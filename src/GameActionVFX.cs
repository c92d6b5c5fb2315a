/*
 * Carries only a tile index. The logical step changes no game state; it just marks itself done,
 * reports that tile and round-trips the index through the stream.
 */
using UnityEngine;
using System.IO;

public class GameActionVFX : GameAction
{
    public int m_tileIndex;
    public GameActionVFX(int tileIndex):base(-1,-1,null)
    {
        m_tileIndex = tileIndex;
    }

    public GameActionVFX(int serializerVersion, int turnSaveVersion, BinaryReader reader): base(serializerVersion, turnSaveVersion, reader)
    {
        m_tileIndex = reader.ReadInt32();
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(m_tileIndex);
    }

    public override int[] PerformLogicalAction()
    {
        ActionCompleted = true;
        return new int[] { m_tileIndex };
    }

    public override void UndoLogicalAction()
    {
        ActionCompleted = false;
    }
}
