/*
 * Attaches an anchor entity to a target entity for display only. The logical step just resolves
 * both entities from their IDs and changes no game state. The visual step moves the anchor onto
 * the target's top hardpoint.
 */
using System.IO;
using UnityEngine;

public class GameActionDropAnchor : GameAction
{
  private readonly int m_targetEntityId;

  private readonly int m_anchorEntityId;

  private BaseEntity m_targetEntity;

  private BaseEntity m_anchorEntity;


  public GameActionDropAnchor(int targetEntityId, int anchorEntityId)
    : base(-1, -1, null)
  {
    this.m_targetEntityId = targetEntityId;
    this.m_anchorEntityId = anchorEntityId;
  }


  public GameActionDropAnchor(int serializerVersion, int turnSaveVersion, BinaryReader reader)
    : base(serializerVersion, turnSaveVersion, reader)
  {
    this.m_targetEntityId = reader.ReadInt32();
    this.m_anchorEntityId = reader.ReadInt32();
  }


  public override void WriteToStream(BinaryWriter writer)
  {
    base.WriteToStream(writer);
    writer.Write(this.m_targetEntityId);
    writer.Write(this.m_anchorEntityId);
  }


  /// <summary>
  /// The visual step and GetTarget use the entities resolved here, so they need this to have run;
  /// GetTarget returns null before.
  /// </summary>
  public override int[] PerformLogicalAction()
  {
    this.ActionCompleted = true;
    this.m_targetEntity = BaseEntity.GetEntityFromID(this.m_targetEntityId);
    this.m_anchorEntity = BaseEntity.GetEntityFromID(this.m_anchorEntityId);
    return new int[0];
  }


  public override void UndoLogicalAction()
  {
    this.ActionCompleted = false;
  }


  public override void PerformVisualAction()
  {
    this.VisualActionCompleted = true;
    // Resets the anchor's vertical offset to 0 before moving it to the hardpoint.
    this.m_anchorEntity.SetVerticalOffsetPosition(0f);
    this.m_anchorEntity.transform.position = this.m_targetEntity.GetTopHardpoint().position;
  }


  public BaseEntity GetTarget()
  {
    return this.m_targetEntity;
  }
}
