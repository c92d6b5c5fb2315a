/*
 * Models one hex tile of the board: its water flag, terrain rules per movement type, neighbor
 * links, the entities standing on it, and a pending upgrade effect. Awake fills m_movementCosts
 * from the serialized sailing, flying and submerged settings. GetMovementCost,
 * GetBasicMovementCost, IsValidEndTile, IsTraversable and CanMoveRaw all read that table, so they
 * depend on Awake having run. AddOccupant and RemoveOccupant maintain one blocking slot plus a
 * list of non-blocking entities, and recompute the cached zone-of-immobilization flag after each
 * change. Requests for the upgrade effect are latched in flags, then carried out and cleared in
 * the next LateUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class BaseTile : BaseObject
{
    [SerializeField]
    private bool m_isWater;

    [SerializeField] TerrainMovementInfo m_sailing = new TerrainMovementInfo();

    [SerializeField] TerrainMovementInfo m_flying = new TerrainMovementInfo() { m_canMove = true, m_movementCost = 1 } ;

    [SerializeField] TerrainMovementInfo m_submerged = new TerrainMovementInfo();

    [SerializeField]
    private GameObject m_impendingUpgradePrefab;

    [SerializeField]
    private AudioClip m_impendingUpgradeSound;

    [SerializeField]
    private GameObject m_collateralDamagePrefab;

    [SerializeField]
    float m_verticalOffset = 0;
    //if 0, default offset is used.

    [HideInInspector]
    public Dictionary<HexDirection, BaseTile> Neighbors = new Dictionary<HexDirection, BaseTile>();

    [HideInInspector]
    public List<BaseEntity> NonBlockingOccupants = new List<BaseEntity>();
    /// <summary>
    /// Single slot for the blocking occupant. A second blocking entity overwrites the first, and
    /// IsOccupied looks only at this slot, never at NonBlockingOccupants.
    /// </summary>
    BaseEntity m_staticBlocker = null;

    /// <summary>
    /// Stays -1 until EnsureTileIndex assigns it; both Index and TileIndex read this field.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    int m_tileIndex = -1;

    GameObject m_impendingUpgradeEffect;

    /// <summary>
    /// Filled by InitializeMovementCosts. Sailing, Flying and Submerged map to the serialized
    /// TerrainMovementInfo objects themselves, not to copies, so inspector values are what
    /// pathfinding sees. Before Awake the table is empty, and indexing it throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<MovementType, TerrainMovementInfo> m_movementCosts = new Dictionary<MovementType, TerrainMovementInfo>();
    
    /// <summary>
    /// Cached result of scanning occupants for ZoneOfImmobilization, refreshed only by AddOccupant
    /// and RemoveOccupant.
    /// </summary>
    bool m_containsZoneOfImmobilization = false;

    /// <summary>
    /// One-frame request flags. CreateImpendingUpgradeEffect and OnTurnStart set them, and
    /// LateUpdate consumes them and resets both to false.
    /// </summary>
    bool m_createImpendingUpgradeEffect = false;
    bool m_playImpendingUpgradeSound = false;

    /// <summary>
    /// An explicit prefab wins. Otherwise the PrefabManager default for water or land is chosen
    /// according to IsWater.
    /// </summary>
    public GameObject GetCollateralDamagePrefab()
    {
        if (m_collateralDamagePrefab != null)
        {
            return m_collateralDamagePrefab;
        }
        
        if (IsWater())
        {
            return Singleton<PrefabManager>.Instance.m_waterHitDefault;
        }

        return Singleton<PrefabManager>.Instance.m_landHitDefault;
    }

    public int Index
    {
        get { return m_tileIndex; }
    }

    public int TileIndex
    {
        get { return m_tileIndex; }
    }

    public void EnsureTileIndex(int correctTileIndex)
    {
        m_tileIndex = correctTileIndex;
    }

    public void Awake()
    {
        InitializeMovementCosts();
    }

    /// <summary>
    /// None gets a fresh default, which can move at cost 1. Cannonball is always passable at cost
    /// 1, whatever the tile's serialized settings.
    /// </summary>
    void InitializeMovementCosts()
    {
        m_movementCosts[MovementType.None] = new TerrainMovementInfo();
        m_movementCosts[MovementType.Sailing] = m_sailing;
        m_movementCosts[MovementType.Flying] = m_flying;
        m_movementCosts[MovementType.Submerged] = m_submerged;
        m_movementCosts[MovementType.Cannonball] = new TerrainMovementInfo() { m_canMove = true, m_movementCost = 1 };
    }

    void Lock()
    {
    }

    /// <summary>
    /// The effect is spawned only when no effect exists yet, a prefab is set, and the tile has an
    /// IEndOfTurnAbility whose PerformAction(this) returns non-null. The spawned effect is parented
    /// to the tile. Both flags are cleared at the end whether or not anything spawned, so a request
    /// not met in this frame is dropped.
    /// </summary>
    void LateUpdate()
    {
        if (m_createImpendingUpgradeEffect && m_impendingUpgradeEffect == null && m_impendingUpgradePrefab != null)
        {
            IEndOfTurnAbility endOfTurnAbility = Util.GetInterfaceAsComponent<IEndOfTurnAbility>(gameObject);

            if (endOfTurnAbility != null && endOfTurnAbility.PerformAction(this) != null)
            {
                m_impendingUpgradeEffect = (GameObject)Instantiate(m_impendingUpgradePrefab, transform.position, transform.rotation);
                m_impendingUpgradeEffect.transform.parent = this.transform;
            }
        }

        if (m_playImpendingUpgradeSound && m_impendingUpgradeSound != null)
        {
            Util.PlaySound(m_impendingUpgradeSound);
        }

        m_createImpendingUpgradeEffect = false;
        m_playImpendingUpgradeSound = false;
    }

    public int DistanceToTile(BaseTile tile)
    {
        return Singleton<HexWorld>.Instance.HexDistance(this, tile);
    }

    /// <summary>
    /// A blocking entity goes into the single blocker slot; any other entity is appended to the
    /// list, with no duplicate check. The immobilization flag is then recomputed from every current
    /// occupant.
    /// </summary>
    public void AddOccupant(BaseEntity entity)
    {
        if (entity.IsBlocking())
        {
            m_staticBlocker = entity;
        }
        else
        {
            NonBlockingOccupants.Add(entity);
        }

        m_containsZoneOfImmobilization = this.GetComponentsFromAnyOccupant<ZoneOfImmobilization>().Any();
    }

    /// <summary>
    /// For a blocking entity the slot is cleared without comparing it to the stored blocker. For
    /// other entities List.Remove drops only the first matching entry.
    /// </summary>
    public void RemoveOccupant(BaseEntity entity)
    {
        if (entity.IsBlocking())
        {
            m_staticBlocker = null;
        }
        else
        {
            NonBlockingOccupants.Remove(entity);
        }

        m_containsZoneOfImmobilization = this.GetComponentsFromAnyOccupant<ZoneOfImmobilization>().Any();
    }

    public bool IsOccupied()
    {
        return m_staticBlocker != null;
    }

    public bool IsWater()
    {
        return m_isWater;
    }

    public bool ContainsZoneOfImmobilization()
    {
        return m_containsZoneOfImmobilization;
    }

    public BaseEntity StaticBlocker
    {
        get { return m_staticBlocker; }
    }

    /// <summary>
    /// Builds a new array on each access: the non-blocking occupants in list order, then the
    /// blocker last. For example, two non-blocking entities plus a blocker give length 3, with the
    /// blocker at index 2.
    /// </summary>
    public BaseEntity[] Occupants
    {
        get
        {
            BaseEntity[] retOccupants = new BaseEntity[NonBlockingOccupants.Count + (m_staticBlocker == null ? 0 : 1)];

            for (int i = 0; i < NonBlockingOccupants.Count; ++i)
            {
                retOccupants[i] = NonBlockingOccupants[i];
            }

            if (m_staticBlocker != null)
            {
                retOccupants[NonBlockingOccupants.Count] = m_staticBlocker;
            }

            return retOccupants;
        }
    }

    /// <summary>
    /// Lazy iterator over the Occupants snapshot that yields each occupant's component of type T
    /// and skips occupants without one.
    /// </summary>
    public IEnumerable<T> GetComponentsFromAnyOccupant<T>() where T : MonoBehaviour
    {
        foreach(BaseEntity occupant in Occupants)
        {
            T component = occupant.GetComponent<T>();

            if (component != null)
            {
                yield return component;
            }
        }
    }

    /// <summary>
    /// Returns true at the first occupant whose ZoneMarker zone says the mover described by info
    /// must stop.
    /// </summary>
    public bool UnderZoneOfControl(PathfindingInfo info)
    {
        foreach(BaseEntity occupant in Occupants)
        {
            ZoneMarker mech = occupant.GetComponent<ZoneMarker>();

            if (mech != null)
            {
                if (mech.m_zone.EntityMustStop(info))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Entering a zone of control, or a blocker's tile when the mover may move onto blockers, costs
    /// the remaining points. The result is the larger of that and the terrain cost, or 1 when
    /// terrain is ignored. Example: range 5, 2 used, zone of control → cost 3, so max(1, 3) = 3. If
    /// points remaining are fewer than the terrain cost, the terrain cost wins. Passability
    /// (m_canMove) is not checked here.
    /// </summary>
    public int GetMovementCost(PathfindingInfo info, int pointsUsed)
    {
        int cost = 0;

        if (UnderZoneOfControl(info))
        {
            cost = info.m_movementRange - pointsUsed;
        }

        if (info.m_canMoveOntoBlockers && m_staticBlocker != null)
        {
            cost = info.m_movementRange - pointsUsed;
        }

        return Mathf.Max(info.m_ignoreTerrainCost ? 1 : m_movementCosts[info.m_type].m_movementCost, cost);
    }

    /// <summary>
    /// Impassable terrain reports int.MaxValue instead of a cost.
    /// </summary>
    public int GetBasicMovementCost(MovementType moverType)
    {
        return m_movementCosts[moverType].m_canMove ? m_movementCosts[moverType].m_movementCost : int.MaxValue;
    }

    /// <summary>
    /// Unlike IsTraversable, any blocker rules out ending here unless the mover may move onto
    /// blockers, whatever the blocker's movement type.
    /// </summary>
    public bool IsValidEndTile(PathfindingInfo info)
    {
        if (info.m_useTileFilter && !info.m_filter.ValidateTile(this, info.m_teamIndex))
        {
            return false;
        }

        return m_movementCosts[info.m_type].m_canMove && (!IsOccupied() || info.m_canMoveOntoBlockers);
    }

    /// <summary>
    /// An immobilized mover can traverse nothing. A blocker stops passage only when its movement
    /// type equals the mover's, so a mover of another type passes through its tile.
    /// </summary>
    public bool IsTraversable(PathfindingInfo info)
    {
        if (info.m_isImmobilized)
        {
            return false;
        }

        if (info.m_useTileFilter && !info.m_filter.ValidateTile(this, info.m_teamIndex))
        {
            return false;
        }

        // Check if any piece is on this tile, and if the collision matters...
        if (!info.m_canMoveOntoBlockers && m_staticBlocker != null && m_staticBlocker.GetMovementType() == info.m_type)
        {
            // ...and if the type matches, can't move here since we discount blockers.
            return false;
        }

        return m_movementCosts[info.m_type].m_canMove;
    }

    /// <summary>
    /// Terrain check only; ignores the tile filter, occupants and immobilization.
    /// </summary>
    public bool CanMoveRaw(PathfindingInfo info)
    {
        return m_movementCosts[info.m_type].m_canMove;
    }

    /// <summary>
    /// Picks uniformly among the entries in Neighbors. With no neighbors, ElementAt(0) throws.
    /// </summary>
    public BaseTile GetRandomNeighbor()
    {
        return Neighbors.ElementAt(Random.Range(0, Neighbors.Count)).Value;
    }

    /// <summary>
    /// Falls back to North when the tile is not in Neighbors, so that result alone does not prove
    /// adjacency.
    /// </summary>
    public HexDirection GetDirectionOfNeighbor(BaseTile neighbor)
    {
        foreach(KeyValuePair<HexDirection, BaseTile> kvp in Neighbors)
        {
            if (kvp.Value == neighbor)
            {
                return kvp.Key;
            }
        }

        return HexDirection.North;
    }

    /// <summary>
    /// Takes effect in the next LateUpdate rather than immediately.
    /// </summary>
    public void CreateImpendingUpgradeEffect(bool playSound)
    {
        m_createImpendingUpgradeEffect = true;
        m_playImpendingUpgradeSound = playSound;
    }

    public void DestroyImpendingUpgradeEffect()
    {
        if (m_impendingUpgradeEffect != null)
        {
            Destroy(m_impendingUpgradeEffect);
            m_impendingUpgradeEffect = null;
        }

        m_createImpendingUpgradeEffect = false;
        m_playImpendingUpgradeSound = false;
    }

    /// <summary>
    /// Removes any existing effect and clears pending requests, then asks for a fresh effect with
    /// no sound in the next LateUpdate.
    /// </summary>
    void OnTurnStart()
    {
        DestroyImpendingUpgradeEffect();
        m_createImpendingUpgradeEffect = true;
        m_playImpendingUpgradeSound = false;
    }

    /// <summary>
    /// A zero offset means 1.0 on land but stays 0 on water; any non-zero value is returned as set.
    /// </summary>
    public float GetVerticalOffset()
    {
        if (m_verticalOffset == 0.0f && !IsWater()) 
        { 
            return 1.0f; 
        }

        return m_verticalOffset;
    }

    /// <summary>
    /// Gathers triggered abilities from the tile's own components, from each occupant's ZoneMarker
    /// zone, and from each occupant's components. It sorts them by Priority, highest first, since b
    /// is compared to a. List.Sort is unstable, so equal priorities have no guaranteed order.
    /// </summary>
    public IEnumerable<ITriggeredAbility> GetTriggeredActions()
    {
        List<ITriggeredAbility> componentsAsList = new List<ITriggeredAbility>();
        componentsAsList.AddRange(Util.GetComponentsWithInterface<ITriggeredAbility>(this.gameObject));

        foreach (BaseEntity occupant in Occupants)
        {
            ZoneMarker zoneMarker = occupant.GetComponent<ZoneMarker>();

            if (zoneMarker != null)
            {
                componentsAsList.AddRange(zoneMarker.m_zone.GetTriggeredAbilities());
            }

            componentsAsList.AddRange(Util.GetComponentsWithInterface<ITriggeredAbility>(occupant.gameObject));
        }

        componentsAsList.Sort((ITriggeredAbility a, ITriggeredAbility b) => { return b.Priority.CompareTo(a.Priority); });
        return componentsAsList;
    }
}

/// <summary>
/// Passability and step cost for one movement type; a new instance can move at cost 1. The copy
/// constructor copies both fields.
/// </summary>
[System.Serializable]
public class TerrainMovementInfo
{
    public bool m_canMove = true;

    public int m_movementCost = 1;

    public TerrainMovementInfo()
    {

    }

    public TerrainMovementInfo(TerrainMovementInfo other)
    {
        this.m_canMove = other.m_canMove;
        this.m_movementCost = other.m_movementCost;
    }
}
