/*
 * Detonates a mine entity. It shows an effect at the removed entity's tile, then sets off each
 * mine object in turn, m_timePerMine apart, spawning an effect at it and deactivating it.
 * Completion waits until every mine has gone off and the optional attack has finished its visual
 * step. CompleteAction then reactivates the mines and performs the remove action.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/Mine")]
public class MineExecutor : ActionExecutor_BaseEntity
{
	[SerializeField]
	private GameObject m_effectPrefab;
	[SerializeField]
	private GameObject[] m_mines = new GameObject[3];
	[SerializeField]
	private float m_timePerMine = 0.3f;
	
	private GameActionCombat m_attack;
	private GameActionRemoveEntity m_remove;

	private int m_index;
	private float m_timer;

	public override void ExecuteAction (GameAction[] actions)
	{
		m_attack = null;
		m_remove = null;
		m_actionCompleted = false;

		GetActionsOfTypeAndStoreOthers(actions, out m_attack, out m_remove);
		
		Instantiate(m_effectPrefab, m_remove.m_tile.transform.position, m_remove.m_tile.transform.rotation);
		
		m_index = 0;
		// Starting at zero sets off the first mine on the first update; with 3 mines at 0.3
		// seconds, the last goes off about 0.6 seconds later.
		m_timer = 0.0f;

		m_audio.PlaySound("attack");

		if(m_attack != null)
		{
			GameManager.Instance.StartCoroutine(HandleAttackResolution(m_attack));
		}
	}
	
	public override void CustomUpdate ()
	{
		m_timer -= Time.deltaTime;
		if(m_timer <= 0.0f && m_index < m_mines.Length)
		{
			Instantiate(m_effectPrefab, m_mines[m_index].transform.position, m_mines[m_index].transform.rotation);
			m_mines[m_index].SetActive(false);
			
			++m_index;
			m_timer = m_timePerMine;
		}

		// The attack is optional, so a missing attack counts as finished.
		if((m_attack == null || m_attack.VisualActionCompleted) && m_index == m_mines.Length)
		{
			CompleteAction();
		}
	}
	
	public override void SkipToEnd ()
    {
		if(m_attack != null)
		{
			SkipAttackResolution(m_attack);
		}
	
		m_audio.StopAllSounds();

		CompleteAction();
    }
	
	private void CompleteAction()
	{
		foreach(GameObject obj in m_mines)
		{
			// Every mine object is reactivated before the remove action's visual step is
			// performed.
			obj.SetActive(true);
		}
		
		CompleteAdditionalActions();
		
		m_remove.PerformVisualAction();
		m_actionCompleted = true;
	}
}
