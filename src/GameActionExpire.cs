using System.IO;
using UnityEngine;

/// <summary>
/// Reduces an entity's remaining turn count; at zero the entity leaves its tile.
/// </summary>
public class GameActionExpire : GameAction, IEntityAction
{
  private int m_expiredEntity;

  private int m_expireAmount;

  public BaseTile m_tile;

  public bool m_didExpire;

  private ExpireComponent m_expire;


  public GameActionExpire(BaseEntity expiredEntity, int expireAmount)
    : base(-1, -1, null)
  {
    this.m_expiredEntity = expiredEntity.GUID;
    this.m_expireAmount = expireAmount;
  }


  public GameActionExpire(int serializerVersion, int turnSaveVersion, BinaryReader reader)
    : base(serializerVersion, turnSaveVersion, reader)
  {
    this.m_expiredEntity = reader.ReadInt32();
    this.m_expireAmount = reader.ReadInt32();
  }


  public int PrimaryEntityID
  {
    get
    {
      return this.m_expiredEntity;
    }

  }


  public override int[] PerformLogicalAction()
  {
    BaseEntity entityFromID = BaseEntity.GetEntityFromID(this.m_expiredEntity);
    this.m_expire = entityFromID.GetComponent<ExpireComponent>();
    this.m_tile = entityFromID.Tile;
    ExpireComponent expire = this.m_expire;
    expire.m_numTurns -= this.m_expireAmount;
    this.ActionCompleted = true;
    // The entity expires when this action takes its count from above zero to zero or below; a
    // count that was already at or below zero never expires again.
    if (this.m_expire.m_numTurns <= 0 && this.m_expire.m_numTurns + this.m_expireAmount > 0)
    {
      entityFromID.Tile = null;
      this.m_didExpire = true;
      return new int[]
      {
        this.m_tile.Index
      };
    }
    return new int[0];
  }


  public override void PerformVisualAction()
  {
    if (this.m_expire.m_numTurns <= 0 && this.m_expire.m_numTurns + this.m_expireAmount > 0)
    {
      this.m_expire.gameObject.SetActive(false);
    }
    this.VisualActionCompleted = true;
  }


  public override void UndoVisualAction()
  {
    // Reactivates only when the restored count is positive, which requires logical undo to have
    // run first.
    if (this.m_expire.m_numTurns >= 1)
    {
      this.m_expire.gameObject.SetActive(true);
    }
    this.VisualActionCompleted = false;
  }


  public override void UndoLogicalAction()
  {
    // Tile restoration depends on the count still being at or below zero, so it must happen before the count
    // is raised back.
    if (this.m_expire.m_numTurns <= 0 && this.m_expire.m_numTurns + this.m_expireAmount > 0)
    {
      this.m_expire.m_base.Tile = this.m_tile;
    }
    ExpireComponent expire = this.m_expire;
    expire.m_numTurns += this.m_expireAmount;
    this.ActionCompleted = false;
  }


  public override void WriteToStream(BinaryWriter writer)
  {
    base.WriteToStream(writer);
    writer.Write(this.m_expiredEntity);
    writer.Write(this.m_expireAmount);
  }
}
