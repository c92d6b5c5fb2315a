/*
 * Flags an entity's hurricane component as having used its original move, and clears the flag on
 * undo. No tiles are reported.
 */
using System.IO;

public class GameActionUseOriginalHurricaneMove : GameAction
{
  private int m_entityID;


  public GameActionUseOriginalHurricaneMove(int entityID)
    : base(-1, -1, null)
  {
    this.m_entityID = entityID;
  }


  public GameActionUseOriginalHurricaneMove(int serializerVersion, int turnSaveVersion, BinaryReader reader)
    : base(serializerVersion, turnSaveVersion, reader)
  {
    this.m_entityID = reader.ReadInt32();
  }


  public override void WriteToStream(BinaryWriter writer)
  {
    base.WriteToStream(writer);
    writer.Write(this.m_entityID);
  }


  public override int[] PerformLogicalAction()
  {
    HurricaneComponent componentFromID = BaseEntity.GetComponentFromID<HurricaneComponent>(this.m_entityID);
    componentFromID.m_hasUsedOriginalHurricaneMove = true;
    this.ActionCompleted = true;
    return new int[0];
  }


  /// <summary>
  /// Undo always clears the flag, whatever it was before the action ran.
  /// </summary>
  public override void UndoLogicalAction()
  {
    HurricaneComponent componentFromID = BaseEntity.GetComponentFromID<HurricaneComponent>(this.m_entityID);
    componentFromID.m_hasUsedOriginalHurricaneMove = false;
    this.ActionCompleted = false;
  }
}
