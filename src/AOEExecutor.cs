/*
 * Plays an area attack that fires several projectiles from one animation, one per attack action.
 * ExecuteAction keeps every combat action in m_attacks and hands only the first to the FireCannons
 * base. Each FireAOE animation event then picks one target by its index. It fires at the matching
 * attack's defender, or at the neighbouring tile if no attack matches. A projectile that lands on
 * a defender calls Hit, which starts the shared attack resolution coroutine. CustomUpdate finishes
 * the action once every attack reports its visual action completed.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;

public class AOEExecutor : FireCannons
{
  /// <summary>
  /// Holds every combat action of the current execution. FireAOE matches against it by direction,
  /// and CustomUpdate and SkipToEnd poll it.
  /// </summary>
  private GameActionBaseEntityCombat[] m_attacks;

  public override void ExecuteAction(GameAction[] actions)
  {
    m_attacks = GetActionsOfTypeAndStoreOthers<GameActionBaseEntityCombat>(actions);
    // The base class only sees the first attack, wrapped in a one-element array. The other attacks
    // stay in m_attacks so FireAOE can resolve them separately.
    base.ExecuteAction(new GameAction[] { m_attacks.FirstOrDefault() });
  }

  private void FireAOE(AnimationEvent myEvent)
  {
    BaseTile desiredTile;
    // The event's int parameter picks the target, and desiredTile receives the tile to aim at even
    // when no attack targets it.
    GameActionBaseEntityCombat attack = GetAttackFromAnimationEventIndex(myEvent.intParameter, out desiredTile);

    // The event's string parameter names the bone the projectile starts from, and its object
    // parameter is the projectile prefab.
    Transform bone = GetComponent<ActionHooks>().GetBone(myEvent.stringParameter);
    ProjectileInfo cannonball = this.CreateProjectile(bone, myEvent.objectReferenceParameter as GameObject);
    ShotInfo shotInfo =
      new ShotInfo
      {
        m_lobHeight = 1f,
        m_shotTime = 1f
      };

    if (attack != null)
    {
      cannonball.hitEffect =
        BaseEntity.GetEntityFromID(attack.m_defenderID).GetAppropriateHitEffect(attack.IsKillShot());
      shotInfo.m_destination = BaseEntity.GetEntityFromID(attack.m_defenderID).GetVisualPosition();

      // iTween calls Hit by name on landing and passes one object. AOEShotInfo carries both the
      // attack and the projectile in that one parameter.
      ShootProjectile(shotInfo, cannonball.cannonballRoot, "Hit",
        new AOEShotInfo { AttackAction = attack, ProjectileInfo = cannonball });
    }
    else if (desiredTile != null)
    {
      // With no attack in that direction, the shot lands on the empty neighbour tile with its
      // collateral effect and is only cleaned up, with no damage resolution.
      cannonball.hitEffect = desiredTile.GetCollateralDamagePrefab();
      shotInfo.m_destination = desiredTile.transform.position;
      ShootProjectile(shotInfo, cannonball.cannonballRoot, "CleanupProjectile", cannonball);
    }
  }

  private GameActionBaseEntityCombat GetAttackFromAnimationEventIndex(int index, out BaseTile desiredTile)
  {
    GameActionBaseEntityCombat initialAttack = m_attacks.FirstOrDefault();

    // Index 0 always means the first attack and its own defender tile.
    if (index == 0)
    {
      desiredTile = initialAttack.m_defenderTile;
      return initialAttack;
    }

    // Other indices are side targets relative to the first attack's facing. Index 1 takes the next
    // direction counter-clockwise and any other index the next clockwise. For example, if the
    // first attack points in direction D, event 1 aims at the attacker's neighbour one step
    // counter-clockwise of D.
    HexDirection initialDirection = initialAttack.AttackerTile.GetDirectionOfNeighbor(initialAttack.m_defenderTile);
    HexDirection desiredDirection = (index == 1)
      ? Util.GetNextCounterClockwise(initialDirection)
      : Util.GetNextClockwise(initialDirection);
    // TryGetValue leaves desiredTile null when the attacker tile has no neighbour in that
    // direction.
    initialAttack.AttackerTile.Neighbors.TryGetValue(desiredDirection, out desiredTile);
    // Returns null when no stored attack points in the desired direction, which sends FireAOE down
    // its tile-only branch.
    return
      m_attacks.FirstOrDefault(
        attack => (attack.AttackerTile.GetDirectionOfNeighbor(attack.m_defenderTile) == desiredDirection));
  }

  /// <summary>
  /// Bundles the attack and its projectile so both fit into iTween's single onComplete parameter.
  /// </summary>
  class AOEShotInfo
  {
    public GameActionBaseEntityCombat AttackAction;
    public ProjectileInfo ProjectileInfo;
  }

 

  private void Hit(AOEShotInfo aoeShotInfo)
  {
    // The projectile is destroyed and its hit effect spawned before damage resolution starts.
    this.CleanupProjectile(aoeShotInfo.ProjectileInfo);
    StartCoroutine(HandleAttackResolution(aoeShotInfo.AttackAction));
  }

 

  public override void CustomUpdate()
  {
    // Completion waits on the attacks themselves, not on the projectiles.
    if (m_attacks.All(attack => attack.VisualActionCompleted))
    {
      CompleteAdditionalActions();
      // Clearing m_attacks marks the execution as over.
      m_attacks = null;
      m_actionCompleted = true;
    }
  }

  public override void SkipToEnd()
  {
    // Only unresolved attacks are forced to their end state, so finished ones are not applied
    // twice.
    foreach (GameActionBaseEntityCombat attack in m_attacks.Where(atk => !atk.VisualActionCompleted))
    {
      SkipAttackResolution(attack);
    }
    base.SkipToEnd();
  }
}
