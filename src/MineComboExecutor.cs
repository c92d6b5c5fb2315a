/*
 * Hides every entity being removed, spawns one initial explosion at the first removed entity's
 * tile, and for each combat action spawns a secondary explosion and starts its attack resolution.
 * CustomUpdate then waits until every attack has finished its visual step. Complete shows the
 * removed entities again, completes the additional actions and clears both lists. SkipToEnd
 * reaches the same point by skipping each attack's resolution.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the mine explosion sequence when we either hit a landmine or we blow up a landmine.
/// </summary>
[AddComponentMenu("AgeOfBooty/Executors/Mine Combo")]
public class MineComboExecutor : ActionExecutor_BaseEntity
{
    [SerializeField]
    private GameObject m_initialExplosionPrefab;
    [SerializeField]
    private GameObject m_secondaryExplosionPrefab;

    private List<GameActionCombat> m_attacks;
    private List<GameActionRemoveEntity> m_entitiesToRemove;
    private bool m_finishedDelay;
	
	public override void ExecuteAction (GameAction[] actions)
	{
		m_actionCompleted = false;
        m_entitiesToRemove = new List<GameActionRemoveEntity>();
        
        foreach(GameAction action in actions)
        {
            if(action is GameActionRemoveEntity)
            {
                GameActionRemoveEntity removeAction = (GameActionRemoveEntity)action;
                m_entitiesToRemove.Add(removeAction);

                // Hidden while the explosions play and made visible again in Complete.
                Util.SetEnabledOnRendererRecursively(removeAction.m_entity.gameObject, false, false);
            }
        }
        
        GameActionCombat[] attacks = GetActionsOfTypeAndStoreOthers<GameActionCombat>(actions);
        m_attacks = new List<GameActionCombat>(attacks);

        // Uses the tile of the first remove action, so at least one remove action must be in the
        // batch.
        Instantiate(m_initialExplosionPrefab, m_entitiesToRemove[0].m_tile.transform.position, m_entitiesToRemove[0].m_tile.transform.rotation);
        PlaySound("spawn");
        
        foreach(GameActionCombat attack in m_attacks)
        {
            Instantiate(m_secondaryExplosionPrefab, attack.m_defenderTile.transform.position, attack.m_defenderTile.transform.rotation);
            GameManager.Instance.StartCoroutine(HandleAttackResolution(attack));
        }

        m_finishedDelay = false;
    }
	
	public override void SkipToEnd ()
    {
		m_audio.StopAllSounds();
		foreach(GameActionCombat attack in m_attacks)
		{
			SkipAttackResolution(attack);
		}

        Complete();
	}

	public override void CustomUpdate ()
	{
        if(!m_finishedDelay)
        {
            // Find returns null when no unfinished attack remains, which includes the case of no
            // attacks at all.
            if(m_attacks.Find((GameActionCombat combatAction) => combatAction.VisualActionCompleted == false) == null)
            {
                // Setting this flag before Complete stops CustomUpdate from reading the lists that
                // Complete sets to null.
                m_finishedDelay = true;
                Complete();
            }
        }        
    }

    private void Complete()
    {
        foreach(GameActionRemoveEntity removeAction in m_entitiesToRemove)
        {
            Util.SetEnabledOnRendererRecursively(removeAction.m_entity.gameObject, true, false);
        }

        CompleteAdditionalActions();
        m_actionCompleted = true;

        m_attacks = null;
        m_entitiesToRemove = null;
    }
}
