/*
 * Base MonoBehaviour for components that play game actions visually. An executor is picked by the
 * CRC of its configured action name, through IsAction. Subclasses implement ExecuteAction and
 * SkipToEnd, are polled through CustomUpdate, and set m_actionCompleted when done. The
 * GetActionsOfTypeAndStoreOthers family claims the actions an executor handles. Card and use-unit
 * actions are played immediately, and everything else is queued until CompleteAdditionalActions
 * plays it at the end. HandleAttackResolution and SkipAttackResolution are the two ways a combat
 * action reaches its final state: normally or by skipping. m_actionCompleted also serves as the
 * signal that stops a running resolution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class ActionExecutor : MonoBehaviour
{
  /// <summary>
  /// Also acts as the cancellation flag read by HandleAttackResolution's loops.
  /// </summary>
  protected const float DefaultPanTime = 1.0f;
  [SerializeField] private string m_actionName;
  private List<GameAction> m_additionalActions;
  protected bool m_actionCompleted = false;
  private uint m_crcActionName;

  public uint CRCActionName
  {
    get { return m_crcActionName; }
  }

  public virtual void Awake()
  {
    // With no name configured, the CRC keeps its default of 0.
    if (!string.IsNullOrEmpty(m_actionName))
    {
      m_crcActionName = new CRCString(m_actionName).CRC;
    }
  }

  public bool IsAction(uint crcActionName)
  {
    return m_crcActionName == crcActionName;
  }

  public virtual void Reset()
  {
    this.m_actionCompleted = false;
  }

  public abstract void ExecuteAction(GameAction[] actions);
  public abstract void SkipToEnd();

  public virtual float SetupCamera(ICollection<GameAction> actions, HashSet<int> tilesInvolved)
  {
    // Returning 0 tells the caller there is no pan to wait for.
    if (tilesInvolved.Count == 0)
    {
      return 0f;
    }

    Vector3 targetCenter = Vector3.zero;
    foreach (int index in tilesInvolved)
    {
      // Sums tile positions to average them. For example, tiles at (0,0,0) and (2,0,0) give a pan
      // target of (1,0,0).
      targetCenter += Singleton<HexWorld>.Instance[index].transform.position;
    }
    Singleton<GameManager>.Instance.GlobeCam.PanToPositionInTime(targetCenter / tilesInvolved.Count, 1f);
    // Returns the pan duration so the caller can wait that long.
    return 1f;
  }

  public virtual void CustomUpdate()
  {
  }

  protected void StoreAdditionalActions(GameAction[] actions)
  {
    // Calls accumulate into one list until CompleteAdditionalActions plays and clears it.
    if (m_additionalActions != null)
    {
      m_additionalActions.AddRange(actions);
    }
    else
    {
      m_additionalActions = new List<GameAction>(actions);
    }
  }

  protected void CompleteAdditionalActions()
  {
    foreach (GameAction additionalAction in m_additionalActions)
    {
      additionalAction.PerformVisualAction();
    }
    // Resetting to null lets the next execution start a fresh list.
    m_additionalActions = null;
  }

  protected Dictionary<int, List<GameAction>> SortActionsByPrimaryEntity(GameAction[] actions,
    out GameAction[] out_otherActions)
  {
    var actionsByEntityID = new Dictionary<int, List<GameAction>>();
    var otherActions = new List<GameAction>();

    foreach (var action in actions)
    {
      var entityAction = action as IEntityAction;
      if (entityAction != null)
      {
        // Groups entity actions by primary entity ID, keeping their input order within each group.
        // Actions without an entity go to out_otherActions.
        if (actionsByEntityID.ContainsKey(entityAction.PrimaryEntityID))
          actionsByEntityID[entityAction.PrimaryEntityID].Add(action);
        else
          actionsByEntityID[entityAction.PrimaryEntityID] = new List<GameAction>(new[] { action });
      }
      else
      {
        otherActions.Add(action);
      }
    }
    out_otherActions = otherActions.ToArray();
    return actionsByEntityID;
  }

  protected Y[] GetActionsOfTypeAndStoreOthers<Y>(GameAction[] actions) where Y : GameAction
  {
    // Each overload encodes its wanted slots as bits. Bit 0 is a single V, bit 1 is a single X and
    // bit 2 is an array of Y. GameActionNull fills the slots the caller does not want, and their
    // bits stay clear so those type tests are never used.
    Y[] actionsOfTypeY = null;
    GameActionNull v = null;
    GameActionNull x = null;
    GetAndStoreActions<GameActionNull, GameActionNull, Y>(actions, 1 << 2, ref v, ref x, ref actionsOfTypeY);
    return actionsOfTypeY;
  }

  protected Y[] GetActionsOfTypeAndStoreOthers<X, Y>(GameAction[] actions, out X x)
    where X : GameAction
    where Y : GameAction
  {
    Y[] actionsOfTypeY = null;
    X actionOfTypeX = null;
    GameActionNull v = null;
    GetAndStoreActions<GameActionNull, X, Y>(actions, 1 << 1 | 1 << 2, ref v, ref actionOfTypeX, ref actionsOfTypeY);
    x = actionOfTypeX;
    return actionsOfTypeY;
  }

  protected Y[] GetActionsOfTypeAndStoreOthers<V, X, Y>(GameAction[] actions, out V v, out X x)
    where V : GameAction
    where X : GameAction
    where Y : GameAction
  {
    Y[] actionsOfTypeY = null;
    X actionOfTypeX = null;
    V actionOfTypeV = null;
    GetAndStoreActions(actions, (1 << 0) | (1 << 1) | (1 << 2), ref actionOfTypeV, ref actionOfTypeX, ref actionsOfTypeY);
    x = actionOfTypeX;
    v = actionOfTypeV;
    return actionsOfTypeY;
  }

  protected void GetActionsOfTypeAndStoreOthers<V>(GameAction[] actions, out V v) where V : GameAction
  {
    GameActionNull[] notNeededArray = null;
    V actionOfTypeV = null;
    GameActionNull notNeededAction = null;
    GetAndStoreActions(actions, 1 << 0, ref actionOfTypeV, ref notNeededAction, ref notNeededArray);
    v = actionOfTypeV;
  }

  protected void GetActionsOfTypeAndStoreOthers<V, X>(GameAction[] actions, out V v, out X x)
    where V : GameAction
    where X : GameAction
  {
    GameActionNull[] notNeededArray = null;
    X actionOfTypeX = null;
    V actionOfTypeV = null;
    GetAndStoreActions(actions, 1 << 0 | 1 << 1, ref actionOfTypeV, ref actionOfTypeX, ref notNeededArray);
    x = actionOfTypeX;
    v = actionOfTypeV;
  }

  private void GetAndStoreActions<V, X, Y>(GameAction[] actions, int flags, ref V v, ref X x, ref Y[] y)
    where V : GameAction
    where X : GameAction
    where Y : GameAction
  {
    var typeYList = new List<Y>();
    var otherList = new List<GameAction>();

    foreach (GameAction action in actions)
    {
      // The checks are ordered V, then X, then Y, so an action matching several requested types
      // goes to the first enabled slot. A single slot keeps the last match when several actions
      // fit. For example, with only bit 2 set and Y a combat type, the list [combat A, card, move]
      // gives y = [A], plays the card now and stores the move.
      if ((flags & (1 << 0)) != 0 && action is V)
      {
        v = action as V;
      }
      else if ((flags & (1 << 1)) != 0 && action is X)
      {
        x = action as X;
      }
      else if ((flags & (1 << 2)) != 0 && action is Y)
      {
        typeYList.Add(action as Y);
      }
      else if (action is GameActionCard)
      {
        // Cards and use-unit actions that no slot claims are played immediately instead of waiting
        // for the end.
        action.PerformVisualAction();
      }
      else if (action is GameActionUseUnit)
      {
        action.PerformVisualAction();
      }
      else
      {
        otherList.Add(action);
      }
    }

    // Always called, even with an empty list, so m_additionalActions is non-null when
    // CompleteAdditionalActions runs later.
    this.StoreAdditionalActions(otherList.ToArray());

    y = typeYList.ToArray();
  }

  protected T GetActionOfType<T>(ICollection<GameAction> actions) where T : GameAction
  {
    // Returns null when no action is of type T.
    return actions.Where(action => action is T).FirstOrDefault() as T;
  }

  protected void SkipAttackResolution(GameActionCombat attack)
  {
    BaseEntity defender = BaseEntity.GetEntityFromID(attack.m_defenderID);
    // Kill shots undo any sinking in progress, and other hits stop the hit reaction. Then the
    // attack's end state is applied once.
    if (attack.IsKillShot())
    {
      SinkingComponent sink = defender.GetComponent<SinkingComponent>();
      if (sink.IsSinking)
      {
        sink.UnSink();
      }
    }
    else
    {
      HitReactComponent hitReact = defender.GetComponent<HitReactComponent>();
      if (hitReact.IsHitReacting)
      {
        hitReact.StopHitReacting();
      }
    }
    if (!attack.VisualActionCompleted)
    {
      attack.PerformVisualAction();
    }
  }

  protected IEnumerator HandleAttackResolution(GameActionCombat attack)
  {
    // Damage is shown negated, so 3 damage appears as -3.
    Singleton<UIManager>.Instance.ShowCombatText(attack.m_defenderTile.gameObject, attack.m_damage*-1);
    BaseEntity defender = BaseEntity.GetEntityFromID(attack.m_defenderID);
    Singleton<UIManager>.Instance.GetPlayerInfo(defender.GetTeamIndex())
      .PlayDamagedClip();
    if (attack.IsKillShot())
    {
      SinkingComponent sink = defender.GetComponent<SinkingComponent>();
      if (sink != null)
        sink.Sink(attack.m_defenderTile);
      // Waits frame by frame for the sink. It exits early when the executor has been completed or
      // skipped, or when sinking stopped.
      while (!sink.IsSank)
      {
        if (m_actionCompleted)
        {
          break;
        }
        if (!sink.IsSinking)
        {
          break;
        }
        yield return new WaitForEndOfFrame();
      }
      // After a skip, the attack is left for SkipAttackResolution, so it is not applied here as
      // well.
      if (!m_actionCompleted && sink.IsSank)
      {
        attack.PerformVisualAction();
      }
    }
    else
    {
      // Health is updated at the start of the hit reaction. The visual action follows only after
      // the reaction ends without a skip.
      attack.UpdateDefenderHealth();
      HitReactComponent hitReact = BaseEntity.GetEntityFromID(attack.m_defenderID).GetComponent<HitReactComponent>();
      hitReact.HitReact(false);
      while (hitReact.IsHitReacting)
      {
        if (m_actionCompleted)
        {
          break;
        }
        yield return new WaitForEndOfFrame();
      }
      if (!m_actionCompleted)
      {
        attack.PerformVisualAction();
      }
    }
  }

  public bool ActionCompleted
  {
    get { return m_actionCompleted; }
  }
}
