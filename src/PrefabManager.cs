using UnityEngine;

/// <summary>
/// Scene-wide default prefabs: hit and kill effects, ship wakes, the pooled sound instance and the
/// dummy entity used as a zone marker.
/// </summary>
public class PrefabManager : Singleton<PrefabManager>
{
    public GameObject m_waterHitDefault;
    public GameObject m_landHitDefault;
    public GameObject m_shipHitDefault;
    public GameObject m_shipKillDefault;
    public GameObject m_animalHitDefault;
    public ParticleSystem m_shipReadyWake;
    public ParticleSystem m_shipDoneWake;
    public ParticleSystem m_shipMovingWake;
    public GameObject m_soundInstancePrefab;
    public BaseEntity m_dummyBaseEntity;

    void Awake()
    {
        InitializeSingletonInstance(this);
    }
}
