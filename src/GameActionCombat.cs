/*
 * Deals a fixed amount of damage to a defender and can kill it. A kill removes the defender from
 * its tile and team and disables its collider. The logical step saves the health before and after,
 * and the visual step and both undo steps use those saved values. IsKillShot can simulate the hit
 * by performing it and undoing it at once.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameActionCombat : GameAction, IEntityAction
{
  public readonly int m_defenderID;

  public readonly int m_defenderTileIndex;

  public readonly int m_damage;

  private HealthFacet m_defenderHealthFacet;

  /// <summary>
  /// Saved by PerformLogicalAction; the undo steps restore from it.
  /// </summary>
  private int m_previousHealth;

  /// <summary>
  /// Saved so the visual step can show the health reached by the logical step.
  /// </summary>
  private int m_finalHealth;

  private bool m_bIsKillShot;


  public GameActionCombat(int defenderID, int defenderTileIndex, int damage)
    : base(-1, -1, null)
  {
    this.m_defenderID = defenderID;
    this.m_defenderTileIndex = defenderTileIndex;
    this.m_damage = damage;
  }


  public GameActionCombat(int serializerVersion, int turnSaveVersion, BinaryReader reader)
    : base(serializerVersion, turnSaveVersion, reader)
  {
    this.m_defenderID = reader.ReadInt32();
    this.m_defenderTileIndex = reader.ReadInt32();
    this.m_damage = reader.ReadInt32();
  }


  public int PrimaryEntityID
  {
    get
    {
      return this.m_defenderID;
    }

  }


  public BaseTile m_defenderTile
  {
    get
    {
      return Singleton<HexWorld>.Instance[this.m_defenderTileIndex];
    }

  }


  /// <summary>
  /// On a kill, the result is the defender plus every occupant of the defender's tile that has no
  /// ZoneMarker. Union removes the defender's ID if it appears twice.
  /// </summary>
  public override IEnumerable<int> GetEffectedBaseEntities()
  {
    if (this.IsKillShot())
    {
      IEnumerable<int> first = Enumerable.Repeat(this.m_defenderID, 1);
      IEnumerable<int> second = (from o in this.m_defenderTile.Occupants
                                 where null == o.GetComponent<ZoneMarker>()
                                 select o into o
                                 select o.GUID);
      return first.Union(second);
    }
    return base.GetEffectedBaseEntities();
  }


  public override void WriteToStream(BinaryWriter writer)
  {
    base.WriteToStream(writer);
    writer.Write(this.m_defenderID);
    writer.Write(this.m_defenderTileIndex);
    writer.Write(this.m_damage);
  }


  /// <summary>
  /// When the action has not run, this applies it, reads the flag and reverts it. The recursion
  /// ends because PerformLogicalAction sets ActionCompleted.
  /// </summary>
  public bool IsKillShot()
  {
    if (this.ActionCompleted)
    {
      return this.m_bIsKillShot;
    }
    this.PerformLogicalAction();
    bool result = this.IsKillShot();
    this.UndoLogicalAction();
    return result;
  }


  public override int[] PerformLogicalAction()
  {
    this.m_bIsKillShot = false;
    BaseEntity entityFromID = BaseEntity.GetEntityFromID(this.m_defenderID);
    this.m_defenderHealthFacet = entityFromID.GetComponent<HealthFacet>();
    this.m_previousHealth = this.m_defenderHealthFacet.Health;
    // At least 1 damage always lands, and at most the larger of total and current health. Example:
    // damage 0 with total 10 applies 1. Damage 25 with total 10 and current 12 applies 12, and the
    // result is clamped to 0..10.
    int appliedDamage = Mathf.Clamp(this.m_damage, 1, Mathf.Max(this.m_defenderHealthFacet.GetHealthTotal(), this.m_defenderHealthFacet.GetHealthCurrent()));
    this.m_defenderHealthFacet.Health = Mathf.Clamp(this.m_defenderHealthFacet.Health - appliedDamage, 0, this.m_defenderHealthFacet.GetHealthTotal());
    this.m_finalHealth = this.m_defenderHealthFacet.Health;
    // A kill only happens when health goes from above zero to zero, so hitting a defender already
    // at zero is not a kill.
    if (this.m_defenderHealthFacet.Health == 0 && this.m_previousHealth > 0)
    {
      this.m_bIsKillShot = true;
      entityFromID.Tile = null;
      entityFromID.Team.Ships.Remove(entityFromID.gameObject);
      entityFromID.gameObject.collider.enabled = false;
    }
    this.ActionCompleted = true;
    // The tile comes from the stored index, not from the defender, whose Tile may have just been
    // cleared.
    return new int[]
    {
      this.m_defenderTile.Index
    };
  }


  /// <summary>
  /// A kill hides the defender instead of showing its health, so VisibleHealth is left unchanged.
  /// </summary>
  public override void PerformVisualAction()
  {
    if (this.m_bIsKillShot)
    {
      BaseEntity defender = this.m_defenderHealthFacet.m_base;
      if (defender.IsBlocking())
      {
        this.m_defenderTile.DestroyImpendingUpgradeEffect();
      }
      defender.gameObject.SetActive(false);
    }
    else
    {
      this.UpdateDefenderHealth();
    }
    this.VisualActionCompleted = true;
  }


  public void UpdateDefenderHealth()
  {
    this.m_defenderHealthFacet.VisibleHealth = this.m_finalHealth;
  }


  /// <summary>
  /// The visible health is restored even on a kill, so the shown bar matches the defender once it
  /// is active again.
  /// </summary>
  public override void UndoVisualAction()
  {
    this.m_defenderHealthFacet.VisibleHealth = this.m_previousHealth;
    if (this.m_bIsKillShot)
    {
      BaseEntity defender = this.m_defenderHealthFacet.m_base;
      defender.gameObject.SetActive(true);
      SinkingComponent sinking = defender.GetComponent<SinkingComponent>();
      if (sinking != null)
      {
        sinking.UnSink();
      }
      this.m_defenderTile.CreateImpendingUpgradeEffect(false);
    }
    this.VisualActionCompleted = false;
  }


  public override void UndoLogicalAction()
  {
    // This tests the kill condition while health is still zero, so it must run before health is
    // restored below.
    if (this.m_defenderHealthFacet.Health == 0 && this.m_previousHealth > 0)
    {
      BaseEntity defender = this.m_defenderHealthFacet.m_base;
      defender.Tile = this.m_defenderTile;
      defender.Team.Ships.Add(defender.gameObject);
      defender.gameObject.collider.enabled = true;
    }
    this.m_defenderHealthFacet.Health = this.m_previousHealth;
    this.ActionCompleted = false;
  }
}
