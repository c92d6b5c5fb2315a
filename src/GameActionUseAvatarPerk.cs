/*
 * Deducts avatar perk uses from a given team as an undoable action, storing the team index and the
 * count for serialization.
 */
using System.IO;

public class GameActionUseAvatarPerk : GameAction
{
    private readonly int m_teamIndex;
    private readonly int m_numUses;

    public GameActionUseAvatarPerk(int teamIndex, int numUses)
        : this(-1, -1, null)
    {
        this.m_teamIndex = teamIndex;
        this.m_numUses = numUses;
    }

    public GameActionUseAvatarPerk(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        : base(serializerVersion, turnSaveVersion, reader)
    {
        if (reader != null)
        {
            this.m_teamIndex = reader.ReadInt32();
            this.m_numUses = reader.ReadInt32();
        }
    }

    public int TeamIndex
    {
        get
        {
            return this.m_teamIndex;
        }
    }

    public override int[] PerformLogicalAction()
    {
        // Teams is indexed directly by the stored team index, and the undo adds the same number
        // back. Example: taking 2 uses from 3 leaves 1.
        Singleton<GameManager>.Instance.Teams[this.m_teamIndex].PerkUses -= this.m_numUses;
        base.ActionCompleted = true;
        return new int[0];
    }

    public override void UndoLogicalAction()
    {
        Singleton<GameManager>.Instance.Teams[this.m_teamIndex].PerkUses += this.m_numUses;
        base.ActionCompleted = false;
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        writer.Write(this.m_teamIndex);
        writer.Write(this.m_numUses);
    }
}
