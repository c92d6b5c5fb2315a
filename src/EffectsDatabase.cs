/*
 * A singleton holding effect prefabs assigned in the inspector. Target indicators are looked up by
 * type from a serialized array, and upgrade prefabs are chosen by stat category.
 */
using UnityEngine;
using System.Linq;

public class EffectsDatabase : Singleton<EffectsDatabase>
{
    [SerializeField] private TargetIndicatorPrefab[] m_targetIndicators = new TargetIndicatorPrefab[1];

    [System.Serializable]
    public class TargetIndicatorPrefab
    {
        public UIManager.TargetIndicatorType type;
        public GameObject prefab;
    }

    public GameObject ShipOnFireDefault;
    public GameObject WaterTileOccupiedPrefab;
    public GameObject LandTileOccupiedPrefab;
    public GameObject MovementCompassPrefab;
    public GameObject HealthUpgradePrefab;
    public GameObject MovementUpgradePrefab;
    public GameObject DamageUpgradePrefab;

    void Awake()
    {
        // Registers this component as the singleton instance once the object wakes.
        InitializeSingletonInstance(this);
    }

    public GameObject GetTargetIndicatorPrefab(UIManager.TargetIndicatorType type)
    {
        // LINQ First throws an InvalidOperationException when no entry has the requested type. If
        // several entries share a type, the earliest one wins.
        return m_targetIndicators.First(item => item.type == type).prefab;
    }

    public GameObject GetMovementIndicatorPrefab()
    {
        // Same lookup fixed to the Movement type, with the same exception when it is absent.
        return m_targetIndicators.First(item => item.type == UIManager.TargetIndicatorType.Movement).prefab;
    }

    /// <summary>
    /// Health, Movement and Damage map to their prefab fields, and any other category returns null.
    /// </summary>
    public GameObject GetUpgradePrefab( BaseObject.Category category )
    {
        switch( category )
        {
            case BaseObject.Category.Health:
                return HealthUpgradePrefab;

            case BaseObject.Category.Movement:
                return MovementUpgradePrefab;

            case BaseObject.Category.Damage:
                return DamageUpgradePrefab;

            default:
                return null;
        }
    }
}
