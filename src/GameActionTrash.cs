/*
 * Action with no payload beyond the base data; performing it only marks it complete and reports no
 * affected tiles.
 */
using System.IO;

public class GameActionTrash : GameAction
{
    public GameActionTrash() : base(-1, -1, null)
    {
    }

    //This is what gets used on the receiving computer
    public GameActionTrash(int serializerVersion, int turnSaveVersion, BinaryReader reader)
       : base(serializerVersion, turnSaveVersion, reader)
    {
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
    }

    public override int[] PerformLogicalAction()
    {
        ActionCompleted = true;
        // An empty array means no tile indices are affected.
        return new int[0];
    }

    public override void UndoLogicalAction()
    {
        ActionCompleted = false;
    }
}
