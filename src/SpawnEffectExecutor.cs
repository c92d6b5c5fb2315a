/*
 * Plays the visual side of a spawn action: an optional particle prefab at the spawned entity, the
 * action's visual step, and a "spawn" sound. In interactive mode the spawn happens at once in
 * ExecuteAction, which may select the new unit, and the executor completes immediately. Otherwise
 * CustomUpdate spawns after 0.25 s and completes after 1.5 s. SkipToEnd spawns at once if the
 * spawn is still pending.
 */
using UnityEngine;

[ AddComponentMenu( "AgeOfBooty/Executors/SpawnEffectExecutor" ) ]
public class SpawnEffectExecutor : ActionExecutor
{
    [ SerializeField ]
    private GameObject m_spawnParticlePrefab;
    private const float TotalDelay = 1.5f;
    private const float SpawnDelay = 0.25f ;
    private GameActionSpawn m_spawnAction;
    private float m_timer;

    [ SerializeField ]
    private bool m_selectAfterSpawning = true;

    public override void ExecuteAction( GameAction[] actions )
    {
        // Clears state left over from the previous run, since one executor instance is reused.
        m_spawnAction = null;
        m_timer = 0;
        m_actionCompleted = false;

        GetActionsOfTypeAndStoreOthers<GameActionSpawn>(actions, out m_spawnAction);

        if(Singleton<GameManager>.Instance.Mode.InteractiveMode)
        {
            PerformSpawn();
            // Selection is skipped if the spawned entity has already left the game.
            if (m_selectAfterSpawning && m_spawnAction.m_spawnedEntity.IsStillInGame())
                Singleton<GameManager>.Instance.SetNextSelected(m_spawnAction.m_spawnedEntity.GetComponent<Unit>());
            m_actionCompleted = true;
            CompleteAdditionalActions();
        }
    }

    public override void CustomUpdate()
    {
        m_timer += Time.deltaTime;

        if (m_timer >= SpawnDelay && m_spawnAction != null)
        {
            PerformSpawn();
            // Nulling the action makes the spawn run only once, and tells SkipToEnd it has already
            // happened.
            m_spawnAction = null;
        }

        if (m_timer >= TotalDelay)
        {
            m_actionCompleted = true;
            CompleteAdditionalActions();
        }
    }

    public override void SkipToEnd()
    {
        if (m_spawnAction != null)
            PerformSpawn();
        m_actionCompleted = true;
        CompleteAdditionalActions();
    }

    private void PerformSpawn()
    {
        if (m_spawnParticlePrefab != null)
            Instantiate(m_spawnParticlePrefab, m_spawnAction.m_spawnedEntity.transform.position, m_spawnAction.m_spawnedEntity.transform.rotation);
        m_spawnAction.PerformVisualAction();

        //Play the unit's spawning sound
        AudioComponent audio = m_spawnAction.m_spawnedEntity.GetComponent<AudioComponent>();
        if (audio != null)
            audio.PlaySound("spawn");

    }
}
