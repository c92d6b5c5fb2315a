/*
 * Saves an entity ID with the action. Its logical step only toggles the completion flag, changes
 * no game state and reports no tiles.
 */
using System.IO;
using UnityEngine;

public class GameActionEntityEffect : GameAction
{
  public readonly int EntityId;


  public GameActionEntityEffect(int entityId)
    : base(-1, -1, null)
  {
    this.EntityId = entityId;
  }


  public GameActionEntityEffect(int serializerVersion, int turnSaveVersion, BinaryReader reader)
    : base(serializerVersion, turnSaveVersion, reader)
  {
    this.EntityId = reader.ReadInt32();
  }


  public override void WriteToStream(BinaryWriter writer)
  {
    base.WriteToStream(writer);
    writer.Write(this.EntityId);
  }


  public override int[] PerformLogicalAction()
  {
    this.ActionCompleted = true;
    return new int[0];
  }


  public override void UndoLogicalAction()
  {
    this.ActionCompleted = false;
  }
}
