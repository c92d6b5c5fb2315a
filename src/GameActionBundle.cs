/*
 * Groups game actions into one unit that can be applied, animated, undone and saved together.
 * Bundles are built from single actions or from other bundles, whose actions are flattened in, or
 * read back from a binary stream. In that stream each action is prefixed by a CRC of its type
 * name, and a static table of GameAction subclasses turns the CRC back into a type.
 * PerformLogicalActions changes game state and collects the tile indices touched.
 * PerformVisualAction then creates an animator, which Update drives each frame until the executor
 * finishes. PerformLogicalActions must run first, because the animator reads that tile set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GameActionBundle : GameActionObjectBase
{
  /// <summary>
  /// Matched against an executor's or ability's token CRC to pick the handler on the found object;
  /// 0 counts as unset when nested bundles are merged.
  /// </summary>
  internal readonly uint CRCActionExecutorToken;

  private readonly ActionExecutorType m_actionExecutorType;

  private readonly List<GameAction> m_actions;

  /// <summary>
  /// Null until PerformLogicalActions runs, and rebuilt on every run.
  /// </summary>
  private HashSet<int> m_tilesInvolved;

  /// <summary>
  /// Non-null only while visual playback is in progress; PerformingVisualActions and
  /// VisuallyComplete depend on it.
  /// </summary>
  private GameActionBundleAnimator m_animator;

  /// <summary>
  /// -1 means no executor ID has been given yet.
  /// </summary>
  internal readonly int ExecutorID = -1;

  /// <summary>
  /// The stream constructor sets this false when an action's type CRC is unknown or the created
  /// object is not a GameAction.
  /// </summary>
  internal readonly bool Valid;

  /// <summary>
  /// Keyed by the CRC of each GameAction subclass's short type name; the stream constructor uses it
  /// to create actions.
  /// </summary>
  private static readonly Dictionary<uint, Type> s_loadableTypes;


  public GameActionBundle(uint crcActionExecutorToken, ActionExecutorType actionExecutorType, int id, GameActionObjectBase action)
    : this(crcActionExecutorToken, actionExecutorType, id, Enumerable.Repeat(action, 1))
  {
  }


  /// <summary>
  /// The chained constructor runs first, so the values passed here overwrite anything taken from
  /// nested bundles.
  /// </summary>
  public GameActionBundle(uint crcActionExecutorToken, ActionExecutorType actionExecutorType, int id, IEnumerable<GameActionObjectBase> actions)
    : this(actions)
  {
    this.CRCActionExecutorToken = crcActionExecutorToken;
    this.m_actionExecutorType = actionExecutorType;
    this.ExecutorID = id;
  }


  public GameActionBundle(params GameActionObjectBase[] actions)
    : this((IEnumerable<GameActionObjectBase>)actions)
  {
  }


  /// <summary>
  /// Plain GameActions are added in order, and any other item is taken as a GameActionBundle whose
  /// actions are spliced in at that point.
  /// </summary>
  public GameActionBundle(IEnumerable<GameActionObjectBase> actions)
  {
    this.Valid = actions != null;
    this.m_actions = new List<GameAction>();
    foreach (GameActionObjectBase gameActionObjectBase in actions)
    {
      GameAction gameAction = gameActionObjectBase as GameAction;
      if (gameAction != null)
      {
        this.m_actions.Add(gameAction);
      }
      else
      {
        GameActionBundle gameActionBundle = gameActionObjectBase as GameActionBundle;
        this.m_actions.AddRange(gameActionBundle.m_actions);
        // Each header field keeps the first non-default value found. Example: nested bundles with
        // tokens 0, 7 and 9 in that order give token 7.
        if (this.CRCActionExecutorToken == 0u)
        {
          this.CRCActionExecutorToken = gameActionBundle.CRCActionExecutorToken;
        }
        if (this.ExecutorID == -1)
        {
          this.ExecutorID = gameActionBundle.ExecutorID;
        }
        if (this.m_actionExecutorType == ActionExecutorType.None)
        {
          this.m_actionExecutorType = gameActionBundle.m_actionExecutorType;
        }
      }
    }
  }


  /// <summary>
  /// Reads the layout WriteToStream writes: token, executor type as an int, executor ID, action
  /// count, then for each action its type CRC followed by that action's own data.
  /// </summary>
  public GameActionBundle(int serializerVersion, int turnSaveVersion, BinaryReader reader)
  {
    this.CRCActionExecutorToken = reader.ReadUInt32();
    this.m_actionExecutorType = (ActionExecutorType)reader.ReadInt32();
    this.ExecutorID = reader.ReadInt32();
    this.m_actions = new List<GameAction>();
    this.Valid = true;
    int actionCount = reader.ReadInt32();
    for (int i = 0; i < actionCount; i++)
    {
      uint key = reader.ReadUInt32();
      if (GameActionBundle.s_loadableTypes.ContainsKey(key))
      {
        Type type = GameActionBundle.s_loadableTypes[key];
        GameAction gameAction = Activator.CreateInstance(type, serializerVersion, turnSaveVersion, reader) as GameAction;
        if (gameAction != null)
        {
          this.m_actions.Add(gameAction);
        }
        else
        {
          // The action's constructor has already read its data, so reading can go on with the next
          // action.
          this.Valid = false;
        }
      }
      else
      {
        // An unknown CRC stops reading, because no constructor exists to consume that action's
        // data and the next action's start cannot be found.
        this.Valid = false;
        break;
      }
    }
  }


  /// <summary>
  /// Runs once, on first use of the class, and sees only the assemblies loaded at that moment.
  /// Type.Name leaves out the namespace, so two subclasses with the same name get the same key and
  /// the later one scanned replaces the earlier one.
  /// </summary>
  static GameActionBundle()
  {
    GameActionBundle.s_loadableTypes = new Dictionary<uint, Type>();
    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
    foreach (Assembly assembly in assemblies)
    {
      foreach (Type type in assembly.GetExportedTypes().Where((Type t) => t.IsSubclassOf(typeof(GameAction))))
      {
        GameActionBundle.s_loadableTypes[CRCGen.CRCFromCaseSensitiveString(type.Name)] = type;
      }
    }
  }


  /// <summary>
  /// An empty bundle counts as complete, since Any finds nothing.
  /// </summary>
  public bool LogicallyComplete
  {
    get
    {
      return !this.m_actions.Any((GameAction action) => !action.ActionCompleted);
    }

  }


  /// <summary>
  /// The animator check keeps the bundle incomplete until Update sees the executor finish, even
  /// after every action has marked its visual step done.
  /// </summary>
  public bool VisuallyComplete
  {
    get
    {
      return !this.m_actions.Any((GameAction action) => !action.VisualActionCompleted) && this.m_animator == null;
    }

  }


  public bool PerformingVisualActions
  {
    get
    {
      return this.m_animator != null;
    }

  }


  public ICollection<GameAction> GetActions()
  {
    return this.m_actions;
  }


  /// <summary>
  /// Returns null before PerformLogicalActions has run.
  /// </summary>
  public HashSet<int> GetTilesInvolved()
  {
    return this.m_tilesInvolved;
  }


  /// <summary>
  /// Duplicate entity IDs reported by several actions appear once.
  /// </summary>
  public IEnumerable<int> GetEffectedEntities()
  {
    HashSet<int> hashSet = new HashSet<int>();
    foreach (GameAction current in this.m_actions)
    {
      hashSet.UnionWith(current.GetEffectedBaseEntities());
    }
    return hashSet;
  }


  /// <summary>
  /// Actions are applied in list order, so each one sees the state left by those before it. The
  /// same tile reported twice is stored once.
  /// </summary>
  public void PerformLogicalActions()
  {
    this.m_tilesInvolved = new HashSet<int>();
    for (int i = 0; i < this.m_actions.Count; i++)
    {
      int[] array = this.m_actions[i].PerformLogicalAction();
      for (int j = 0; j < array.Length; j++)
      {
        int item = array[j];
        this.m_tilesInvolved.Add(item);
      }
    }
  }


  /// <summary>
  /// With an animator running, the executor plays out its remaining visuals and the animator is
  /// dropped. Otherwise each action whose visual step is still pending applies it directly.
  /// </summary>
  public void SkipToVisualEnd()
  {
    if (this.m_animator != null)
    {
      this.m_animator.SkipToEnd();
      this.m_animator = null;
    }
    else
    {
      for (int i = 0; i < this.m_actions.Count; i++)
      {
        if (!this.m_actions[i].VisualActionCompleted)
        {
          this.m_actions[i].PerformVisualAction();
        }
      }
    }
  }


  /// <summary>
  /// Reversed order lets each action undo against the state it left behind, before the actions
  /// earlier in the list undo theirs.
  /// </summary>
  public void UndoLogicalActions()
  {
    for (int i = this.m_actions.Count - 1; i >= 0; i--)
    {
      this.m_actions[i].UndoLogicalAction();
    }
  }


  /// <summary>
  /// Visuals still in flight are finished first, so each UndoVisualAction starts from the final
  /// visual state. Only actions whose logical step completed are reverted, last first.
  /// </summary>
  public void Undo()
  {
    if (this.LogicallyComplete && !this.VisuallyComplete)
    {
      // The animator is kept instead of being cleared, so WrapUpAfterUndo below can still remove a
      // card object it spawned.
      if (this.m_animator != null)
      {
        this.m_animator.SkipToEnd();
      }
      else
      {
        this.SkipToVisualEnd();
      }
    }
    for (int i = this.m_actions.Count - 1; i >= 0; i--)
    {
      if (this.m_actions[i].ActionCompleted)
      {
        this.m_actions[i].UndoLogicalAction();
        this.m_actions[i].UndoVisualAction();
      }
    }
    if (this.m_animator != null)
    {
      this.m_animator.WrapUpAfterUndo();
      this.m_animator = null;
    }
  }


  /// <summary>
  /// Replaces any animator already running. PerformLogicalActions must already have run, because
  /// the animator reads the tile set's Count.
  /// </summary>
  public void PerformVisualAction(bool isReplay)
  {
    this.m_animator = new GameActionBundleAnimator(this, isReplay);
  }


  /// <summary>
  /// Valid only while an animator exists. Clearing it when the executor finishes is what lets
  /// VisuallyComplete become true.
  /// </summary>
  public void Update()
  {
    if (!this.m_animator.AnimationComplete)
    {
      this.m_animator.Update();
    }
    if (this.m_animator.AnimationComplete)
    {
      this.m_animator = null;
    }
  }


  /// <summary>
  /// Entity and Tile executors are taken from existing scene objects. Card spawns a new card child
  /// under the deal origin on every call. Avatar asks the executor team's perk. None, or a team
  /// without a perk, gives null, and the animator then applies the visuals directly.
  /// </summary>
  private ActionExecutor FindActionExecutor()
  {
    ActionExecutor actionExecutor = null;
    switch (this.m_actionExecutorType)
    {
      case ActionExecutorType.Entity:
      case ActionExecutorType.Tile:
        {
          GameObject gameObject = this.DiscernGameObject();
          actionExecutor = gameObject.GetActionExecutorFromGameObject(this.CRCActionExecutorToken);
          break;
        }
      case ActionExecutorType.Card:
        {
          CardInstance cardInstanceFromID = CardInstance.GetCardInstanceFromID(this.ExecutorID);
          // This child is created for playback only; WrapUpAfterUndo destroys it when the bundle
          // is undone.
          GameObject cardObject = NGUITools.AddChild(Singleton<UIManager>.Instance.CardDealOrigin.gameObject, cardInstanceFromID.m_prefab);
          actionExecutor = cardObject.GetActionExecutorFromGameObject(this.CRCActionExecutorToken);
          break;
        }
      case ActionExecutorType.Avatar:
        {
          AvatarPerk perk = Singleton<GameManager>.Instance.Teams[this.ExecutorID].Perk;
          if (perk != null)
          {
            actionExecutor = perk.CreateActionExecutor();
          }
          break;
        }
    }
    return actionExecutor;
  }


  /// <summary>
  /// On reload the type is found only if CRCExactActionTypeName equals the CRC the static table
  /// computed from that type's name.
  /// </summary>
  public void WriteToStream(BinaryWriter writer)
  {
    writer.Write(this.CRCActionExecutorToken);
    writer.Write((int)this.m_actionExecutorType);
    writer.Write(this.ExecutorID);
    writer.Write(this.m_actions.Count);
    foreach (GameAction current in this.m_actions)
    {
      writer.Write(current.CRCExactActionTypeName);
      current.WriteToStream(writer);
    }
  }


  /// <summary>
  /// Returns null for Avatar and None. For Card it uses the existing card object, or instantiates a
  /// new one from the prefab when there is none.
  /// </summary>
  private GameObject DiscernGameObject()
  {
    GameObject result = null;
    switch (this.m_actionExecutorType)
    {
      case ActionExecutorType.Entity:
        result = BaseEntity.GetEntityFromID(this.ExecutorID).gameObject;
        break;
      case ActionExecutorType.Tile:
        result = Singleton<HexWorld>.Instance.Tiles[this.ExecutorID].gameObject;
        break;
      case ActionExecutorType.Card:
        {
          CardInstance cardInstanceFromID = CardInstance.GetCardInstanceFromID(this.ExecutorID);
          result = (cardInstanceFromID.m_card ?? (GameObject)UnityEngine.Object.Instantiate(cardInstanceFromID.m_prefab));
          break;
        }
    }
    return result;
  }


  /// <summary>
  /// Picks the first ability on the executor's object whose token CRC matches the bundle's token,
  /// or null if none matches or there is no object.
  /// </summary>
  internal IAbility DiscernAbility()
  {
    IAbility result = null;
    GameObject gameObject = this.DiscernGameObject();
    if (gameObject != null)
    {
      result = (from i in gameObject.GetComponentsWithInterface<IAbility>()
                where this.CRCActionExecutorToken == i.GetActionExecutorTokenCRC()
                select i).FirstOrDefault<IAbility>();
    }
    return result;
  }


  /// <summary>
  /// Runs one bundle's visual playback as a small state machine. m_update points first to
  /// WaitForCamera (replay only), then to UpdateExecutor, and is cleared when the executor
  /// finishes.
  /// </summary>
  private class GameActionBundleAnimator
  {
    private readonly GameActionBundle m_bundle;

    private readonly ICollection<GameAction> m_actions;

    private readonly ActionExecutor m_executor;

    private readonly bool m_isReplay;

    private Action m_update;

    private float m_cameraTimer;

    private bool m_executionStarted;


    /// <summary>
    /// The camera transition happens only on replay with at least one involved tile. Without an
    /// executor every visual step is applied at once, and AnimationComplete is already true.
    /// </summary>
    public GameActionBundleAnimator(GameActionBundle bundle, bool isReplay)
    {
      this.m_bundle = bundle;
      this.m_actions = this.m_bundle.GetActions();
      this.m_executor = this.m_bundle.FindActionExecutor();
      this.m_isReplay = isReplay;
      int count = this.m_bundle.GetTilesInvolved().Count;
      if (this.m_executor != null)
      {
        this.m_executor.Reset();
        if (this.m_isReplay && count > 0)
        {
          this.BeginCameraTransition();
        }
        else
        {
          this.BeginExecution();
        }
      }
      else
      {
        foreach (GameAction current in this.m_actions)
        {
          current.PerformVisualAction();
        }
      }
    }


    public bool AnimationComplete
    {
      get
      {
        return this.m_executor == null || this.m_executor.ActionCompleted;
      }

    }


    /// <summary>
    /// m_update is null after execution finishes, so this may only be called while
    /// AnimationComplete is false, which the bundle's Update checks.
    /// </summary>
    public void Update()
    {
      Action update = this.m_update;
      update();
    }


    /// <summary>
    /// Starts execution first if the camera wait is still pending, so the executor has actions to
    /// skip through. Does nothing without an executor, since its visuals were already applied.
    /// </summary>
    public void SkipToEnd()
    {
      if (this.m_executor == null)
      {
        return;
      }
      if (!this.m_executionStarted)
      {
        this.BeginExecution();
      }
      this.m_executor.SkipToEnd();
    }


    /// <summary>
    /// Only Card executors are spawned for playback by FindActionExecutor, so only they are
    /// destroyed here.
    /// </summary>
    public void WrapUpAfterUndo()
    {
      if (this.m_bundle.m_actionExecutorType == ActionExecutorType.Card && this.m_executor != null)
      {
        UnityEngine.Object.Destroy(this.m_executor.gameObject);
      }
    }


    /// <summary>
    /// The value SetupCamera returns is counted down by Time.deltaTime, so it is a wait in seconds.
    /// </summary>
    private void BeginCameraTransition()
    {
      this.m_cameraTimer = this.m_executor.SetupCamera(this.m_actions, this.m_bundle.m_tilesInvolved);
      this.m_update = new Action(this.WaitForCamera);
    }


    /// <summary>
    /// Example: a timer of 0.5 at 60 frames a second, about 0.0167 per frame, falls below zero
    /// after about 30 frames, and execution then begins.
    /// </summary>
    private void WaitForCamera()
    {
      this.m_cameraTimer -= Time.deltaTime;
      if (this.m_cameraTimer < 0f)
      {
        this.BeginExecution();
      }
    }


    /// <summary>
    /// m_executionStarted tells SkipToEnd whether the executor has already been given the actions.
    /// </summary>
    private void BeginExecution()
    {
      if (this.m_isReplay && this.m_bundle.m_actionExecutorType == ActionExecutorType.Card)
      {
        Singleton<UIManager>.Instance.CardReplay.AddCard(this.m_executor.gameObject);
      }
      this.m_executor.ExecuteAction(this.m_actions.ToArray<GameAction>());
      this.m_update = new Action(this.UpdateExecutor);
      this.m_executionStarted = true;
    }


    /// <summary>
    /// Once m_update is cleared, AnimationComplete is true and the bundle drops this animator.
    /// </summary>
    private void UpdateExecutor()
    {
      this.m_executor.CustomUpdate();
      if (this.m_executor.ActionCompleted)
      {
        this.m_update = null;
      }
    }
  }
}
