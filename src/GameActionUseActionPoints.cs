/*
 * Spends action points from the player team as an undoable action that has no visual part.
 */
using System.IO;

public class GameActionUseActionPoints : GameAction
{
    private int m_numPoints;

    public GameActionUseActionPoints(int numPoints)
        : base(-1, -1, null)
    {
        this.m_numPoints = numPoints;
    }

    public GameActionUseActionPoints(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        : base(serializerVersion, turnSaveVersion, reader)
    {
        this.m_numPoints = reader.ReadInt32();
    }

    public int NumPoints
    {
        get
        {
            return this.m_numPoints;
        }
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(this.m_numPoints);
    }

    public override int[] PerformLogicalAction()
    {
        // Applies to whichever team is the player team at perform time. Example: spending 3 of 5
        // leaves 2, and the undo adds the 3 back to give 5.
        Singleton<GameManager>.Instance.PlayerTeam.m_actionPoints -= this.m_numPoints;
        base.ActionCompleted = true;
        // Returns no tile indices, since no tile changes.
        return new int[0];
    }

    public override void UndoLogicalAction()
    {
        Singleton<GameManager>.Instance.PlayerTeam.m_actionPoints += this.m_numPoints;
        base.ActionCompleted = false;
    }
}
