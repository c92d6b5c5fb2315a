/*
 * Ability components that turn a chosen tile into a bundle of game actions on behalf of the card,
 * entity or tile they sit on. AbilityBase holds a serialized action creator and initializes it in
 * Awake. In PerformAction it asks the creator for an action and wraps it in a GameActionBundle
 * tagged with a CRC of the ability name and with the object that acts. Ability adds a targeter, an
 * indicator prefab and an action point cost. UnitAbility and AttackAbility add per-unit action
 * spending, team gating and AI branching. Each PerformAction override nests the bundle returned by
 * its base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Better;

/// <summary>
/// Root of the ability hierarchy. It is generic over the creator that builds actions, the object
/// type the ability sits on and the stat interface the creator reads. The new() constraint lets the
/// creator field be built inline, so it exists before Awake runs.
/// </summary>
public abstract class AbilityBase<ActionCreatorType, BaseType, StatType> : BaseBehaviour<BaseType>, IAbility
        where ActionCreatorType : ActionCreator<BaseType, StatType>, new()
        where BaseType:BaseObject
    where StatType:class,IStatInfo
{
    /// <summary>
    /// Each subclass decides when the ability is usable: DeathAbility always allows it, Ability
    /// checks action points or a perk, and UnitAbility adds action availability and team checks on
    /// top.
    /// </summary>
    abstract public bool CanPerformAbility();

    /*********************************************************************************************/
    #region MEMBER VARIABLES
    /*********************************************************************************************/
    [SerializeField]
    private string m_actionName = string.Empty;

    /// <summary>
    /// The action creator to use in this ability
    /// </summary>
    [SerializeField]
    protected ActionCreatorType m_actionCreator = new ActionCreatorType();
    /*********************************************************************************************/
    #endregion
    /*********************************************************************************************/


    protected AbilityBase()
    {
    }

    /// <summary>
    /// Calls the base Awake first, then hands this ability to the creator; PerformAction relies on
    /// the creator having been initialized here.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_actionCreator.Initialize(this);
    }

    /// <summary>
    /// Gets the CRC of this ability, used as an Ability Actor Token for state changes.
    /// </summary>
    /// <returns>Returns a number based off of the abilities name.  This is needed for game state change actions.</returns>
    public uint GetActionExecutorTokenCRC()
    {
        // A new CRCString is built from the serialized name on every call. Abilities that share a
        // name therefore share a token, and renaming an ability changes the token used for its
        // state changes.
        return new CRCString(m_actionName).CRC;
    }


    /*********************************************************************************************/
    #region PROPERTIES
    /*********************************************************************************************/
    public ActionCreatorType ActionCreator
    {
        get
        {
            return m_actionCreator;
        }
    }
    /*********************************************************************************************/
    #endregion
    /*********************************************************************************************/


    /*********************************************************************************************/
    #region METHODS
    /*********************************************************************************************/
    public virtual GameActionBundle PerformAction(BaseTile tile)
    {
        // Stays null if m_base is not a card, entity or tile, so a created action can still yield
        // a null bundle.
        GameActionBundle returnBundle = null;
        GameActionObjectBase action = m_actionCreator.CreateAction(tile);
        if (action != null)
        {
            uint gameStateChangeToken = GetActionExecutorTokenCRC();

            // BaseCard is tested first; for cards the executor id is the card's index within the
            // shuffled deck rather than a GUID.
            if (m_base is BaseCard)
            {
                BaseCard card = m_base as BaseCard;
                ItemId itemId = null;
                // The item id comes from the card instance and stays null when no instance matches
                // that index; GameActionCard receives it either way.
                CardInstance cardInstance = CardInstance.GetCardInstanceFromID(card.IndexWithinShuffledDeck);
                if( cardInstance != null )
                {
                    itemId = cardInstance.CardItemId;
                }
                GameActionCard gameAction = new GameActionCard( itemId, card.IndexWithinShuffledDeck, card.IsCurse);
                // Card bundles carry two actions, GameActionCard first and the created action
                // second, while entity and tile bundles carry only the created action.
                returnBundle = new GameActionBundle(gameStateChangeToken, ActionExecutorType.Card, card.IndexWithinShuffledDeck, new GameActionObjectBase[] { gameAction, action });            
            }
            else if (m_base is BaseEntity)
            {
                int guid = (m_base as BaseEntity).GUID;
                returnBundle = new GameActionBundle(gameStateChangeToken, ActionExecutorType.Entity, guid, action);    
            }
            else if (m_base is BaseTile)
            {
                int index = (m_base as BaseTile).Index;
                returnBundle = new GameActionBundle(gameStateChangeToken, ActionExecutorType.Tile, index, action);    

            }

            return returnBundle;
        }

        // The creator returned no action for this tile, so there is nothing to bundle.
        return null;
    }
    /*********************************************************************************************/
    #endregion
    /*********************************************************************************************/
}

/// <summary>
/// Adds no members; it groups the start-of-turn and end-of-turn abilities below, which differ only
/// in the marker interface they implement.
/// </summary>
public abstract class AutomaticAbility<ActionCreatorType, BaseType, CreatorStatType> : AbilityBase<ActionCreatorType, BaseType, CreatorStatType>
    where ActionCreatorType : ActionCreator<BaseType, CreatorStatType>, new()
    where BaseType : BaseObject
    where CreatorStatType:class,IStatInfo
{
    protected AutomaticAbility()
    {
    }
}

public abstract class EndOfTurnAbility<ActionCreatorType, BaseType, CreatorStatType> : AutomaticAbility<ActionCreatorType, BaseType, CreatorStatType>, IEndOfTurnAbility
    where ActionCreatorType : ActionCreator<BaseType, CreatorStatType>, new()
    where BaseType : BaseObject
    where CreatorStatType:class,IStatInfo
{
    protected EndOfTurnAbility()
    {
    }
}

public abstract class StartOfTurnAbility<ActionCreatorType, BaseType, CreatorStatType> : AutomaticAbility<ActionCreatorType, BaseType, CreatorStatType>, IStartOfTurnAbility
    where ActionCreatorType : ActionCreator<BaseType, CreatorStatType>, new()
    where BaseType : BaseObject
    where CreatorStatType : class, IStatInfo
{
    protected StartOfTurnAbility()
    {     
    }
}

/// <summary>
/// Always bound to a BaseEntity with no stats, and usable at any time because CanPerformAbility
/// returns true unconditionally.
/// </summary>
[Serializable]
public abstract class DeathAbility<ActionCreatorType> : AbilityBase<ActionCreatorType, BaseEntity, INoStatInfo>, IDeathAbility
    where ActionCreatorType : ActionCreator<BaseEntity, INoStatInfo>, new()
{
    protected DeathAbility()
    {
    }

    override public bool CanPerformAbility()
    {
        return true;
    }
}

/// <summary>
/// Exposes a serialized Priority, zero unless set in the inspector; how triggered abilities are
/// ordered by it is left to callers.
/// </summary>
[Serializable]
public abstract class TriggeredAbility<ActionCreatorType, BaseType, CreatorStatType> : AbilityBase<ActionCreatorType, BaseType, CreatorStatType>, ITriggeredAbility
    where ActionCreatorType : ActionCreator<BaseType, CreatorStatType>, new()
    where BaseType : BaseObject
    where CreatorStatType:class,IStatInfo
{

    /*********************************************************************************************/
    #region MEMBER VARIABLES
    /*********************************************************************************************/
    [SerializeField]
    private int m_priority;
    /*********************************************************************************************/
    #endregion
    /*********************************************************************************************/

    protected TriggeredAbility()
    {
    }


    /*********************************************************************************************/
    #region PROPERTIES
    /*********************************************************************************************/
    public int Priority
    {
        get
        {
            return m_priority;
        }
    }
    /*********************************************************************************************/
    #endregion
    /*********************************************************************************************/
}

/// <summary>
/// Ability for a BaseEntity that, besides action points, spends one use of each listed
/// UnitActionCategory. The category array defaults to one element holding the enum's default value.
/// </summary>
public class UnitAbility<ActionIndicatorType, ActionCreatorType, TargeterStatType, CreatorStatType> : Ability<ActionIndicatorType, ActionCreatorType, BaseEntity, TargeterStatType, CreatorStatType>, IPrimaryAbility, IUserAbility, IRangeInfo
    where ActionIndicatorType : ActionTargeter<BaseEntity, TargeterStatType>, new()
    where ActionCreatorType : ActionCreator<BaseEntity, CreatorStatType>, new()
    where TargeterStatType : class, IStatInfo
    where CreatorStatType : class, IStatInfo
{
    /*********************************************************************************************/
    #region MEMBER VARIABLES
    /*********************************************************************************************/
    [SerializeField]
    protected UnitActionCategory[] m_actionCategory = new UnitActionCategory[1];
    /*********************************************************************************************/
    #endregion
    /*********************************************************************************************/


    public UnitAbility() : base()
    {
    }

    /// <summary>
    /// All three conditions must hold. The action point or perk check from Ability runs first and
    /// the team comparison last, so a unit outside the player team can never use this even with
    /// points to spare.
    /// </summary>
    override public bool CanPerformAbility()
    {
        return base.CanPerformAbility() && IsActionAvailable() && m_base.Team == GameManager.Instance.PlayerTeam;
    }

    /// <summary>
    /// Gets the game action of type Unit Use for our subject unit
    /// </summary>
    /// <returns>GameActionUseUnit</returns>
    public override GameActionBundle PerformAction(BaseTile tile)
    {
        // The result is a bundle of bundles. Element zero is the Ability bundle (created action
        // plus action point cost), followed by one GameActionUseUnit per category. Each spends one
        // use, because the two-argument constructor passes 1. With two categories the outer array
        // has three entries.
        GameActionBundle gameActionBundle = base.PerformAction(tile);
        List<GameActionObjectBase> gameActionCollection = new List<GameActionObjectBase>();
        gameActionCollection.Add(gameActionBundle);

        foreach (UnitActionCategory category in m_actionCategory)
        {
            gameActionCollection.Add(new GameActionUseUnit(m_base.GUID, category));
        }
        return new GameActionBundle(gameActionCollection.ToArray());
    }

    /// <summary>
    /// Does this unit have the required actions to perform this ability
    /// </summary>
    private bool IsActionAvailable()
    {
        // An immobilized unit cannot use any unit ability, whatever its categories.
        if (m_base.GetCopyOfPathfindingInfo().m_isImmobilized)
        {
            return false;
        }

        // Every category must still be available; an empty category array passes this loop and
        // returns true.
        foreach (UnitActionCategory category in m_actionCategory)
        {
            if (!m_base.IsActionAvailable(category))
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// Attack ability whose targeter reads range info and whose creator reads damage info; it also
/// answers damage queries itself through IDamageInfo.
/// </summary>
public class AttackAbility<ActionIndicatorType, ActionCreatorType> : UnitAbility<ActionIndicatorType, ActionCreatorType, IRangeInfo, IDamageInfo>, IDamageInfo
    where ActionIndicatorType : ActionTargeter<BaseEntity, IRangeInfo>, new()
    where ActionCreatorType : ActionCreator<BaseEntity, IDamageInfo>, new()
{
    public AttackAbility()
        : base()
    {
    }

    /// <summary>
    /// Scans the previous move's actions in order and returns true at the first combat action that
    /// calls for branching, after adding the tiles to re-evaluate to targetTiles. Because
    /// targetTiles is a set, tiles already present are not duplicated. A kill on a victory point
    /// tile branches only when the other ability pushes and this unit is still in game; otherwise
    /// the loop moves on to later combats.
    /// </summary>
    public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles)
    {
        foreach (GameAction attack in previousMove.GameActions())
        {
            GameActionCombat combatAction = attack as GameActionCombat;
            if (combatAction != null)
            {
                // Special case: If the killed entity is on a VictoryPoint Tile and we have a push on us or a push mod on the dest tile, re-run combats with us at the center
                if (combatAction.IsKillShot() && AIUtils.IsVictoryPointTile(combatAction.m_defenderTile))
                {
                    if (otherAbility is IPushInfo && m_base.IsStillInGame())
                    {
                        // Re-centres on this unit: its own tile plus every neighbour.
                        targetTiles.Add(m_base.Tile);
                        foreach (BaseTile tile in m_base.Tile.Neighbors.Values)
                        {
                            targetTiles.Add(tile);
                        }
                        return true;
                    }
                }
                else
                {
                    if (otherAbility is IDamageInfo)
                    {
                        // Any other combat branches when the follow-up ability deals damage,
                        // centred on the defender's tile and its neighbours.
                        targetTiles.Add(combatAction.m_defenderTile);

                        foreach (BaseTile tile in combatAction.m_defenderTile.Neighbors.Values)
                        {
                            targetTiles.Add(tile);
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }
}

/// <summary>
/// Player-usable ability that adds a targeter, an indicator prefab and an action point cost to
/// AbilityBase.
/// </summary>
public class Ability<ActionIndicatorType, ActionCreatorType, BaseType, TargeterStatType, CreatorStatType> : AbilityBase<ActionCreatorType, BaseType, CreatorStatType>, IPrimaryAbility, IUserAbility
    where ActionIndicatorType : ActionTargeter<BaseType, TargeterStatType>, new()
    where ActionCreatorType : ActionCreator<BaseType, CreatorStatType>, new()
    where BaseType : BaseObject
    where TargeterStatType : class, IStatInfo
    where CreatorStatType : class, IStatInfo
{

    /*********************************************************************************************/
    #region MEMBER VARIABLES
    /*********************************************************************************************/
    /// <summary>
    /// The type of indicator used for Ability Target prefabs.
    /// </summary>
    [SerializeField]
    private UIManager.TargetIndicatorType m_targetIndicatorType;
    
    /// <summary>
    /// The indicator prefab to use for this Ability.
    /// </summary>
    private GameObject m_indicatorPrefab;
    
    /// <summary>
    /// The object/set that determines which indicators the are valid
    /// </summary>
    [SerializeField]
    protected ActionIndicatorType m_actionIndicator = new ActionIndicatorType();

    /// <summary>
    /// The number of Action Points to subtract when performing this ability.
    /// </summary>
    [SerializeField]
    protected int m_actionPointCost = 1;
    /*********************************************************************************************/
    #endregion
    /*********************************************************************************************/

    public Ability()
    {
    }

    /*********************************************************************************************/
    #region PROPERTIES
    /*********************************************************************************************/
    public int ActionPointCost
    {
        get
        {
            return m_actionPointCost;
        }
    }

    public virtual ISelectable Selectable
    {
        get
        {
            // Looks up the Selectable component on this GameObject on each access; the result is
            // null if none is attached.
            return GetComponent<Selectable<BaseType>>();
        }
    }
    /*********************************************************************************************/
    #endregion //PROPERTIES
    /*********************************************************************************************/

    /*********************************************************************************************/
    #region METHODS
    /*********************************************************************************************/
    public override void Awake()
    {
        base.Awake();

        // Runs after base.Awake, so the creator is initialized before the targeter. The prefab is
        // then fetched from the effects database by the serialized indicator type.
        m_actionIndicator.Initialize(this);

        m_indicatorPrefab = EffectsDatabase.Instance.GetTargetIndicatorPrefab(m_targetIndicatorType);
    }

    public virtual IEnumerable<BaseTile> GetTargets(HashSet<BaseTile> targetTiles)
    {
        // Delegates entirely to the targeter; targetTiles is passed straight through.
        return m_actionIndicator.GetIndicators(targetTiles);
    }

	public GameObject GetIndicator()
    {
        return m_indicatorPrefab;
    }

    public override GameActionBundle PerformAction(BaseTile tile)
    { 
		// Wraps the AbilityBase bundle together with an action point charge, for example one point
		// when m_actionPointCost keeps its default of 1. The inner bundle comes first, so its
		// actions precede the charge.
		return new GameActionBundle(new GameActionObjectBase[] { base.PerformAction(tile), new GameActionUseActionPoints(m_actionPointCost) });
    }

    /// <summary>
    /// Helper function for UI to use to determine whether to gray an ability out.  Ahead of performing the action.
    /// </summary>
    public override bool CanPerformAbility()
    {
        // Points are compared against the cost. With 2 current points and a cost of 3 the result
        // is false unless the player team's perk allows this ability. A null perk leaves only the
        // point check.
        AvatarPerk perk = GameManager.Instance.PlayerTeam.Perk;
        bool hasEnoughActionPoints = GameManager.Instance.CurrentActionPoints >= m_actionPointCost;
        bool isInDisguiseWindow = perk != null && perk.CanPerformAbility(this);
        return hasEnoughActionPoints || isInDisguiseWindow;
    }

    /// <summary>
    /// Base abilities never ask the AI to branch; AttackAbility overrides this.
    /// </summary>
    public virtual bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles)
    {
        // default to not branching
        return false;
    }

    /// <summary>
    /// No extra AI score by default; subclasses may override.
    /// </summary>
    public virtual float GetAIBonusPoints(PossibleMove possibleMove)
    {
        return 0;
    }
    /*********************************************************************************************/
    #endregion
    /*********************************************************************************************/
}
