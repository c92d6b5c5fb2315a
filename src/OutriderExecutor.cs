/*
 * Plays a prop animation over a newly spawned entity, then applies the spawn. The prop takes the
 * spawned entity's team colour, and the entity's bobbing is paused until Finish. CustomUpdate
 * calls Finish when the prop's animation stops; SkipToEnd calls it at once.
 */
using UnityEngine;
public class OutriderExecutor : ActionExecutor 
{
    [SerializeField]
    private GameObject m_outriderPropPrefab;
    private GameActionSpawn m_spawnAction;
    private GameObject m_outriderPropInstance;
    private Animation m_outriderPropAnimation;

    [SerializeField]
    private bool m_selectAfterSpawning = true;
    
    public override void ExecuteAction(GameAction[] actions)
    {
        GetActionsOfTypeAndStoreOthers<GameActionSpawn>(actions, out m_spawnAction);

        // The prop sits on the spawn tile with the spawned entity's facing.
        m_outriderPropInstance = Instantiate(m_outriderPropPrefab.gameObject, m_spawnAction.m_spawnTile.transform.position, m_spawnAction.m_spawnedEntity.transform.rotation) as GameObject;
        TeamColorComponent[] teamColorComps = m_outriderPropInstance.GetComponentsInChildren<TeamColorComponent>();
        foreach (TeamColorComponent comp in teamColorComps)
        {
            comp.OnSetTeam(m_spawnAction.m_spawnedEntity.GetTeamIndex());
        }

        m_outriderPropAnimation = m_outriderPropInstance.GetComponentInChildren<Animation>();
        m_spawnAction.m_spawnedEntity.GetComponent<BobbingComponent>().enabled = false;
    }

    public override void CustomUpdate()
    {
        if (!m_outriderPropAnimation.isPlaying)
        {
            Finish();
            // Selection happens only in interactive mode, when enabled on this component, and if
            // the spawned entity is still in the game.
            if (Singleton<GameManager>.Instance.Mode.InteractiveMode && m_selectAfterSpawning && m_spawnAction.m_spawnedEntity.IsStillInGame())
            {
                Singleton<GameManager>.Instance.SetNextSelected(m_spawnAction.m_spawnedEntity.GetComponent<Unit>());
            }
        }
    }

    public override void SkipToEnd()
    {
        Finish();
    }

    void Finish()
    {
        Destroy(m_outriderPropInstance);
        m_outriderPropInstance = null;
        m_outriderPropAnimation = null;
        m_spawnAction.m_spawnedEntity.GetComponent<BobbingComponent>().enabled = true;
        m_spawnAction.PerformVisualAction();
        CompleteAdditionalActions();
        m_actionCompleted = true;
    }
}
