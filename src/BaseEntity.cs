/*
 * Represents a piece on the hex board. It tracks the tile it occupies, its team, the moves,
 * attacks, specials and perks left this turn, and the movement rules derived from its stats. A
 * static registry maps integer ids from DispenseID to live entities: Register adds an entry,
 * Unregister removes it, and lookups by id assume the id was registered. Awake puts the entity
 * under the hex world, records its collider center and fills the action counts, which OnTurnStart
 * refills every turn. Team changes and turn starts are broadcast as messages to the entity's own
 * components.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BaseEntity : BaseObject
{
    [SerializeField]
    private GameplayAchievements.EntityType m_achievementEntityType;

    [SerializeField]
    private int m_teamIndex;

    [SerializeField]
    private int m_maxMoves = 1;
    [SerializeField]
    private int m_maxAttacks = 1;
    [SerializeField]
    private int m_maxSpecials = 1;

    [SerializeField]
    private bool m_useTileRotation = false;		//We have some terrain entities that tend to (but aren't really) affected by other ships
    // the game defaults to making them keep their current rotation after a drag/drop, but we did have some terrain that really did want to rotate...
    //So just adding this here to allow us to tag the level pieces we wanted to rotate with this

    [SerializeField]
    private PathfindingInfo m_pathfindingInfo = new PathfindingInfo();

    [SerializeField]
    private bool m_isBlocker = true;

    [SerializeField]
    private bool m_canBePushed = true;

    [SerializeField]
    private bool m_isPersistantCurseEffect;

    public delegate void OnTileChangedDelegate(BaseTile newTile);

    [SerializeField]
    private bool m_isAnimalShip = false;

    private BaseTile _tile;

    /// <summary>
    /// -1 means Register has not been called; Unregister then skips the registry.
    /// </summary>
    private int m_guid = -1;
    [SerializeField]
    private Transform m_verticalTransform;

    /// <summary>
    /// Collider center recorded in Awake, before any height offset. Later vertical offsets are
    /// added to this value, not to the current center.
    /// </summary>
    Vector3 m_originalColliderCenter = Vector3.zero;

    [SerializeField]
    private Transform m_topHardpoint = null;

    public event OnTileChangedDelegate OnTileChanged;
    [HideInInspector]
    public Quaternion m_logicalRotation;    //The altered rotation of this unit for things such as child unit (rotation still being calculated)


    [HideInInspector]
    public Dictionary<UnitActionCategory, int> m_currentActionAvailability = new Dictionary<UnitActionCategory, int>();

    private static int g_idDispenser = 0;
    private static Dictionary<int, BaseEntity> g_entities = new Dictionary<int, BaseEntity>();

    /// <summary>
    /// Post-increment: the caller gets the current value and the counter moves on, so the first id
    /// is 0, unless ResetDispenserValue has changed it.
    /// </summary>
    public static int DispenseID()
    {
        return g_idDispenser++;
    }

    public static BaseEntity GetEntityFromID(int id)
    {
        BaseEntity get = g_entities[id];
        return get;   // could crash if the guid isn't registered
    }

    public static Type GetComponentFromID<Type>(int id) where Type : Component
    {
        BaseEntity entity = g_entities[id];
        Type get = entity.GetComponent<Type>();
        return get;   // could crash if the guid isn't registered
    }

    public static Type GetComponentInChildrenFromID<Type>(int id) where Type : Component
    {
        BaseEntity entity = g_entities[id];
        Type get = entity.GetComponentInChildren<Type>();
        return get;   // could crash if the guid isn't registered
    }

    /// <summary>
    /// The next id that DispenseID will return.
    /// </summary>
    public static int DispenserValue
    {
        get { return g_idDispenser; }
    }
    public int GUID
    {
        get { return m_guid; }
    }

    /// <summary>
    /// Membership in the game is judged only by occupying a tile. Unregister clears the tile, so
    /// this turns false afterwards.
    /// </summary>
    public bool IsStillInGame()
    {
        return Tile != null;
    }

    public void Awake()
    {
        // Add a parent for all nodes
        if (transform.parent != HexWorld.Instance.transform)
        {
            // Every entity ends up as a child of the hex world's object.
            transform.parent = HexWorld.Instance.transform;
        }

        // Box collider is checked first; a sphere collider is used only when no box is present.
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        SphereCollider sphereCollider = GetComponent<SphereCollider>();
        if (boxCollider != null)
        {
            m_originalColliderCenter = boxCollider.center;
        }
        else if (sphereCollider != null)
        {
            m_originalColliderCenter = sphereCollider.center;
        }
        else
        {
            m_originalColliderCenter = Vector3.zero;
        }


        ResetActionAvailability();
    }

    public void OnTurnStart()
    {
        // Refills the counts first, then lets components refresh how they look.
        ResetActionAvailability();
        gameObject.BroadcastMessage("UpdateVisibleStatus", SendMessageOptions.DontRequireReceiver);
    }

    private void ResetActionAvailability()
    {
        m_currentActionAvailability[UnitActionCategory.Attack] = m_maxAttacks;
        m_currentActionAvailability[UnitActionCategory.Move] = m_maxMoves;
        m_currentActionAvailability[UnitActionCategory.Special] = m_maxSpecials;
        // Perks are always reset to one per turn, regardless of the serialized limits.
        m_currentActionAvailability[UnitActionCategory.Perk] = 1;
    }

    public bool IsActionAvailable(UnitActionCategory category)
    {
        // A category not among the four set by ResetActionAvailability has no key, and the
        // dictionary indexer throws.
        return m_currentActionAvailability[category] > 0;
    }

    public void Register(int id)
    {
        // Registering an id that is already in use replaces the earlier entity in the registry.
        m_guid = id;
        g_entities[m_guid] = this;
    }

    public void Unregister()
    {
        // Leaving the tile first removes the entity from the tile's occupants and raises
        // OnTileChanged(null). m_guid is kept after removal.
        Tile = null;
        if (m_guid != -1)
        {
            g_entities.Remove(m_guid);
        }
    }

    //////////////////////////////////////////
    // Team Methods
    // These methods are for testing if an entity is on a team /< various checks >/
    /////////////////////////////////////////

    //Set the team index and all the team specific components on our entity
    public void SetTeamIndex(int index)
    {
        m_teamIndex = index;
        // Components such as the team color ones receive OnSetTeam with the new index.
        gameObject.BroadcastMessage("OnSetTeam", m_teamIndex, SendMessageOptions.DontRequireReceiver);
    }

    public int GetTeamIndex()
    {
        return m_teamIndex;
    }

    public GameTeam Team
    {
        // The index must be valid for GameManager's team list.
        get { return Singleton<GameManager>.Instance.Teams[m_teamIndex]; }
    }

    // Entity Ids
    public Guid Id { get; private set; }

    public BaseTile Tile
    {
        get
        {
            return _tile;
        }
        // Order matters here: the entity leaves the old tile, joins the new one, then listeners
        // are told. Setting the same tile again still removes and re-adds the occupant and raises
        // the event.
        set
        {
            if (_tile != null)
            {
                _tile.RemoveOccupant(this);
            }

            _tile = value;

            if (_tile != null)
            {
                _tile.AddOccupant(this);
            }

            if (OnTileChanged != null)
            {
                OnTileChanged(_tile);
            }
        }
    }

    public MovementType GetMovementType()
    {
        return m_pathfindingInfo.m_type;
    }

    public PathfindingInfo GetCopyOfPathfindingInfo()
    {
        // Works on a copy so the per-call adjustments below never change the serialized info.
        PathfindingInfo copy = new PathfindingInfo(m_pathfindingInfo);
        copy.m_movementRange = GetStatTotal(Category.Movement);

        //HACKY GOD HACK
        RumjetComponent rumjetComp = GetComponent<RumjetComponent>();
        // Rumjets add 2 to range and ignore zone of control. For example, a movement total of 3
        // becomes 5.
        if (rumjetComp != null && rumjetComp.HasRumjets)
        {
            copy.m_ignoreZoneOfControl = true;
            copy.m_movementRange += 2;
        }

        // This runs after the rumjet bonus, so standing in an immobilization zone forces range to
        // 0 even with rumjets.
        if (Tile != null && Tile.ContainsZoneOfImmobilization())
        {
            copy.m_movementRange = 0;
            copy.m_isImmobilized = true;
        }

        copy.m_teamIndex = m_teamIndex;

        return copy;
    }

    public bool IsEligibleTarget(BaseEntity enemy)
    {
        // A target needs a HealthFacet and must be on a different team.
        return enemy.GetComponent<HealthFacet>() != null && enemy.Team != Team;
    }

    public bool IsBlocking()
    {
        return m_isBlocker;
    }

    public bool CanBePushed()
    {
        // Immobilization blocks pushing but not teleporting, which checks only m_canBePushed.
        return m_canBePushed && !GetCopyOfPathfindingInfo().m_isImmobilized;
    }

    public bool CanBeTeleported()
    {
        return m_canBePushed;
    }

    public bool InitiallyUseTileRotation()
    {
        return m_useTileRotation;

    }

    public Transform GetVerticalOffsetTransform()
    {
        return m_verticalTransform;
    }

    public void SetVerticalOffsetPosition(BaseTile tile)
    {
        // When a vertical transform exists, tile must not be null.
        if (m_verticalTransform != null)
        {
            SetVerticalOffsetPosition(tile.GetVerticalOffset());
        }
    }

    public void SetVerticalOffsetPosition(float height)
    {
        if (m_verticalTransform != null)
        {
            // Example: height 2 with an original collider center of (0, 0.5, 0) gives a visual
            // offset of (0, 2, 0) and a collider center of (0, 2.5, 0). Without a vertical
            // transform, nothing moves.
            m_verticalTransform.localPosition = new Vector3(0, height, 0);

            BoxCollider boxCollider = GetComponent<BoxCollider>();
            SphereCollider sphereCollider = GetComponent<SphereCollider>();

            if (boxCollider != null)
            {
                boxCollider.center = new Vector3(m_originalColliderCenter.x,
                    m_originalColliderCenter.y + height,
                    m_originalColliderCenter.z);
            }
            if (sphereCollider != null)
            {
                sphereCollider.center = new Vector3(m_originalColliderCenter.x,
                    m_originalColliderCenter.y + height,
                    m_originalColliderCenter.z);
            }
        }
    }

    public Vector3 GetVisualPosition()
    {
        // The vertical transform carries the height offset, so its position is where the unit is
        // drawn.
        if (m_verticalTransform != null)
        {
            return m_verticalTransform.position;
        }
        return transform.position;
    }

    public Transform GetTopHardpoint()
    {
        return m_topHardpoint;
    }

    public GameplayAchievements.EntityType GetAchievementEntityType()
    {
        return m_achievementEntityType;
    }

    public bool IsPersistantCurseEffect()
    {
        return m_isPersistantCurseEffect;
    }

    // <summary>
    // ERASES THE DISPENSER. ONLY FOR DEV TEST USE
    // </summary>
    internal static void ResetDispenserValue(int newStartingValue)
    {
        // The registry is emptied as well, so ids handed out before the reset no longer resolve.
        g_entities.Clear();
        g_idDispenser = newStartingValue;
    }

    public void PlayAudio(string soundName)
	{
        AudioComponent _audioComponent = this.GetComponent<AudioComponent>();
        if (_audioComponent != null)
        {
            _audioComponent.PlaySound(soundName);
        }
	}

    public void PermanentlyImmobilizeUnit()
    {
        // Zeroing the maximum as well keeps Move at 0 after later turn-start resets.
        m_maxMoves = 0;
        m_currentActionAvailability[UnitActionCategory.Move] = 0;
    }

    public GameObject GetAppropriateHitEffect(bool isKillShot)
    {
        // Animal ships always get the animal hit effect, even for a kill shot.
        if (m_isAnimalShip)
        {
            return Singleton<PrefabManager>.Instance.m_animalHitDefault;
        }

        return isKillShot ? Singleton<PrefabManager>.Instance.m_shipKillDefault : Singleton<PrefabManager>.Instance.m_shipHitDefault;
    }
}
