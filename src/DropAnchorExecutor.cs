/*
 * Drops an anchor onto a target. The spawn action is performed with its entity hidden, an anchor
 * instance falls from above the target on a bouncing tween, and a GameManager coroutine plays the
 * impact and then reveals the spawned entity. The target comes from the drop-anchor action or,
 * failing that, the entity-effect action. m_spawnAction doubles as the progress flag: the
 * coroutine clears it when done, CustomUpdate completes once it is null, and SkipToEnd clears it
 * early so the coroutine stops.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("AgeOfBooty/Executors/Drop Anchor")]
public class DropAnchorExecutor : ActionExecutor
{
    [SerializeField]
    private GameObject m_anchorPrefab;

    [SerializeField]
    private GameObject m_hitEffectPrefab;

    private GameActionSpawn m_spawnAction;
    private GameActionDropAnchor m_dropAnchorAction;
    private GameActionEntityEffect m_entityEffectAction;

    private GameObject m_anchorInstance;


    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;
        m_spawnAction = null;
        m_dropAnchorAction = null;
        m_entityEffectAction = null;

        // Either out value may be null, but the spawn action may not, since it is used right
        // after.
        GetActionsOfTypeAndStoreOthers<GameActionSpawn, GameActionDropAnchor>(actions, out m_spawnAction, out m_dropAnchorAction);
        m_entityEffectAction = actions.FirstOrDefault((action) => { return action is GameActionEntityEffect; }) as GameActionEntityEffect;

        m_spawnAction.PerformVisualAction();
        // The spawned entity stays invisible until the anchor has landed.
        Util.SetEnabledOnRendererRecursively(m_spawnAction.m_spawnedEntity.gameObject, false);
        // With neither action present, the anchor falls onto the world origin.
        Vector3 target = Vector3.zero;
        if (m_dropAnchorAction != null)
        {
            target = m_dropAnchorAction.GetTarget().GetTopHardpoint().position;
            m_dropAnchorAction.PerformVisualAction();
        }
        else if (m_entityEffectAction != null)
        {
            target = BaseEntity.GetEntityFromID(m_entityEffectAction.EntityId).GetTopHardpoint().position;
        }
        var tile = m_spawnAction.m_spawnTile;

        // Starts 5 units above the target along the tile's up axis and falls there over 2 s.
        m_anchorInstance = Instantiate(m_anchorPrefab, tile.transform.up * 5 + target, tile.transform.rotation) as GameObject;

        Hashtable anchorMovement = new Hashtable();
        anchorMovement.Add("name", "drop");
        anchorMovement.Add("position", target);
        anchorMovement.Add("time", 2.0f);
        anchorMovement.Add("easetype", iTween.EaseType.easeOutBounce);

        iTween.MoveTo(m_anchorInstance, anchorMovement);

        // Run on GameManager, so the coroutine does not depend on this component staying active;
        // its null checks on m_spawnAction are how it stops.
        GameManager.Instance.StartCoroutine(DoAnchor());
    }

    private System.Collections.IEnumerator DoAnchor()
    {
        // At 0.75 s into the 2 s drop, the impact effect and hit reaction play.
        yield return new WaitForSeconds(0.75f);

        if (m_spawnAction != null)
        {
            Instantiate(m_hitEffectPrefab, m_spawnAction.m_spawnedEntity.transform.position, m_spawnAction.m_spawnedEntity.transform.rotation);

            HitReactComponent hitReact = null;
            if (m_dropAnchorAction != null)
            {
                hitReact = m_dropAnchorAction.GetTarget().GetComponent<HitReactComponent>();
            }
            else if (m_entityEffectAction != null)
            {
                hitReact = BaseEntity.GetComponentFromID<HitReactComponent>(m_entityEffectAction.EntityId);
            }

            if (hitReact != null)
            {
                hitReact.HitReact(false);
            }
        }
        else
            yield break;


        // 0.75 + 1.25 = 2 s, the end of the drop tween, before the entity is shown and the anchor
        // removed.
        yield return new WaitForSeconds(1.25f);

        if (m_spawnAction != null)
        {
            Util.SetEnabledOnRendererRecursively(m_spawnAction.m_spawnedEntity.gameObject, true);
            m_spawnAction = null;
            Destroy(m_anchorInstance);
        }
    }

    public override void CustomUpdate()
    {
        if (m_spawnAction == null)
        {
            CompleteAdditionalActions();
            m_actionCompleted = true;
        }
    }

    public override void SkipToEnd()
    {
        if (m_anchorInstance != null)
        {
            Destroy(m_anchorInstance);
        }

        // Shows the entity the coroutine would have revealed; clearing m_spawnAction next makes
        // the coroutine exit at its next check.
        Util.SetEnabledOnRendererRecursively(m_spawnAction.m_spawnedEntity.gameObject, true);

        m_spawnAction = null;

        CompleteAdditionalActions();
        m_actionCompleted = true;
    }
}
