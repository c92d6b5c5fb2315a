/*
 * Base for steps that act on a spawned unit. Awake subscribes to the spawner and stores the spawn
 * action it reports. m_entity reads that action's entity and is null until an action arrives.
 */
using UnityEngine;

public abstract class TutorialUnitTargeter : TutorialAction
{
    [SerializeField] private StaticSpawner m_spawner;
    protected BaseEntity m_entity { get { return m_spawnAction == null ? null : m_spawnAction.m_spawnedEntity; } }

    private GameActionSpawn m_spawnAction;

    public void Awake()
    {
        m_spawner.RegisterSpawnActionListener((action) => m_spawnAction = action);
    }
}
