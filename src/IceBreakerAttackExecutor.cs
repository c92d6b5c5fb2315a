/*
 * Extends the cannon attack with an anchor drop that reveals a spawned entity. ExecuteAction sorts
 * the combat, spawn and drop-anchor actions out of the batch, stores the rest as additional
 * actions and passes only the combat action to FireCannons. When the attacking shot lands and both
 * the spawn and anchor actions are present, FinishAttack performs the anchor action and drops an
 * anchor prefab onto the target's top hardpoint. DoAnchor reveals the spawned entity two seconds
 * later. CustomUpdate holds back completion until that reveal; SkipToEnd removes the anchor and
 * performs any pending visual steps before the base skip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IceBreakerAttackExecutor : FireCannons
{
    [SerializeField]
    private GameObject m_anchorPrefab;

    private GameActionCombat m_combatAction;
    private GameActionSpawn m_spawnAction;
    private GameActionDropAnchor m_dropAnchorAction;
    private GameObject m_anchorInstance;

    public override void ExecuteAction (GameAction[] actions)
    {
        m_combatAction = null;
        m_spawnAction = null;
        m_dropAnchorAction = null;
        m_anchorInstance = null;

        List<GameAction> additionalActions = new List<GameAction>();

        foreach(GameAction action in actions)
        {
            if(action is GameActionCombat)
            {
                m_combatAction = action as GameActionCombat;
            }
            else if(action is GameActionSpawn)
            {
                m_spawnAction = action as GameActionSpawn;
            }
            else if(action is GameActionDropAnchor)
            {
                m_dropAnchorAction = action as GameActionDropAnchor;
            }
            else
            {
                additionalActions.Add(action);
            }
        }

        StoreAdditionalActions(additionalActions.ToArray());

        base.ExecuteAction(new GameAction[] { m_combatAction });
    }

    public override void SkipToEnd ()
    {
        if(m_anchorInstance != null)
        {
            Destroy(m_anchorInstance);
        }

        if(m_spawnAction != null)
        {
            if(!m_spawnAction.VisualActionCompleted)
            {
                m_spawnAction.PerformVisualAction();
            }

            Util.SetEnabledOnRendererRecursively(m_spawnAction.m_spawnedEntity.gameObject, true, false);
            m_spawnAction = null;
        }

        if(m_dropAnchorAction != null && !m_dropAnchorAction.VisualActionCompleted)
        {
            m_dropAnchorAction.PerformVisualAction();
        }

        base.SkipToEnd();
    }

    public override void CustomUpdate ()
    {
        // m_spawnAction is null both when there was no spawn and after the spawned entity has been
        // revealed, so only then can the base class complete.
        if(m_spawnAction == null)
        {
            base.CustomUpdate();
        }
    }

    protected override void FinishAttack (ProjectileInfo info)
    {
        if(m_spawnAction != null && m_dropAnchorAction != null)
        {
            Vector3 anchorPosition = m_dropAnchorAction.GetTarget().GetTopHardpoint().position;
            m_dropAnchorAction.PerformVisualAction();

            BaseTile tile = m_spawnAction.m_spawnTile;
            // The anchor starts 5 units along the spawn tile's up vector above the hardpoint and
            // bounces down to it over the 2 second tween.
            m_anchorInstance = (GameObject)Instantiate(m_anchorPrefab, (tile.transform.up * 5.0f) + anchorPosition, tile.transform.rotation);

            Hashtable hash = new Hashtable();
            hash.Add("name", "drop");
            hash.Add("position", anchorPosition);
            hash.Add("time", 2f);
            hash.Add("easetype", iTween.EaseType.easeOutBounce);

            iTween.MoveTo(m_anchorInstance, hash);

            GameManager.Instance.StartCoroutine(DoAnchor());
        }

        base.FinishAttack(info);
    }

    private IEnumerator DoAnchor ()
    {
        // Matches the 2 second drop tween, so the entity appears as the anchor lands.
        yield return new WaitForSeconds(2f);

        // SkipToEnd may already have revealed the entity and cleared this field.
        if(m_spawnAction != null)
        {
            m_spawnAction.PerformVisualAction();
            Util.SetEnabledOnRendererRecursively(m_spawnAction.m_spawnedEntity.gameObject, true, false);
            m_spawnAction = null;
            Destroy(m_anchorInstance);
        }
    }
}
