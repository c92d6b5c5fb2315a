using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Bomb Attack with AOE spawns a bomb effect at the target hex and resolves the main and area attacks after a delay.
/// </summary>
public class BombWithAOEExecutor : ActionExecutor
{
	[SerializeField]
	private GameObject m_mainEffectPrefab;

	[SerializeField]
	private float m_attackResolutionDelay = 1.0f;

	private List<GameObject> m_aoeEffectObjects;
	private GameObject m_mainEffectObject;

	private GameActionCombat m_mainAttack;
	private List<GameActionCombat> m_aoeAttacks;

	private float m_timer;

	/// <summary>
	/// Executes the action.
	/// </summary>
	/// <param name="actions">The actions.</param>
	public override void ExecuteAction(GameAction[] actions)
	{
		m_actionCompleted = false;
		m_mainAttack = null;
		m_aoeAttacks = new List<GameActionCombat>();
		m_aoeEffectObjects = new List<GameObject>();
		m_timer = 0.0f;

		// The first combat action is the main hit and the rest are splash damage. At least one is
		// required, since m_mainAttack is used below without a check.
		GameActionCombat[] combatActions = GetActionsOfTypeAndStoreOthers<GameActionCombat>(actions);

		// First action will be our main attack action
		m_mainAttack = combatActions.FirstOrDefault();
		// Rest will be secondary effects
		for (int i = 1; i < combatActions.Length; ++i)
		{
			m_aoeAttacks.Add(combatActions[i]);
		}

		// main attack effect
		BaseTile mainTile = m_mainAttack.m_defenderTile;
		Vector3 mainPosition = BaseEntity.GetEntityFromID(m_mainAttack.m_defenderID).GetVisualPosition();
		m_mainEffectObject = GameObject.Instantiate(m_mainEffectPrefab, mainPosition, mainTile.transform.rotation) as GameObject;
	}

	/// <summary>
	/// Performs the custom update, resolving attack effects at a specified delay.
	/// </summary>
	public override void CustomUpdate()
	{
		float prevTimer = m_timer;
		m_timer += Time.smoothDeltaTime;
		// The timer counts up with smoothDeltaTime, and resolution fires on the single frame it
		// reaches the delay.
		if (m_timer >= m_attackResolutionDelay && prevTimer < m_attackResolutionDelay)
		{
			if (m_aoeAttacks.Count >= 1)
			{
				foreach (GameActionCombat action in m_aoeAttacks)
				{
					BaseTile aoeTile = action.m_defenderTile;
					Vector3 aoePosition = BaseEntity.GetEntityFromID(action.m_defenderID).GetVisualPosition();
					// The splash hit effect is chosen by the defender according to whether the hit
					// is a kill shot.
					GameObject aoeHitEffectPrefab = BaseEntity.GetEntityFromID(action.m_defenderID).GetAppropriateHitEffect(action.IsKillShot());
					GameObject instance = GameObject.Instantiate(aoeHitEffectPrefab, aoePosition, aoeTile.transform.rotation) as GameObject;
					m_aoeEffectObjects.Add(instance);
				}
			}
			StartCoroutine(HandleAttackResolution(m_mainAttack));

			foreach (GameActionCombat action in m_aoeAttacks)
			{
				StartCoroutine(HandleAttackResolution(action));
			}
		}

		// wait till all our visuals are done before marking complete
		bool allAreDone = true;
		foreach (GameActionCombat action in m_aoeAttacks)
		{
			if (!action.VisualActionCompleted)
			{
				allAreDone = false;
			}
		}
		// Completion waits for the main hit and every splash hit; once the main attack is cleared
		// this check stays false.
		if (m_mainAttack != null && m_mainAttack.VisualActionCompleted && allAreDone)
		{
			CompleteAdditionalActions();
			m_mainAttack = null;
			m_aoeAttacks.Clear();
			m_actionCompleted = true;
		}
	}

	/// <summary>
	/// Skips to the end of the execution (resolving attacks and destroying vfx).
	/// </summary>
	public override void SkipToEnd()
	{
		if (m_mainEffectObject != null)
		{
			Destroy(m_mainEffectObject);
		}
		for (int i = m_aoeEffectObjects.Count - 1; i >= 0; --i)
		{
			if (m_aoeEffectObjects[i] != null)
			{
				Destroy(m_aoeEffectObjects[i]);
			}
		}

		if (m_mainAttack != null)
		{
			if (!m_mainAttack.VisualActionCompleted)
			{
				SkipAttackResolution(m_mainAttack);
			}
		}

		foreach (GameActionCombat action in m_aoeAttacks)
		{
			if (action != null)
			{
				if (!action.VisualActionCompleted)
				{
					SkipAttackResolution(action);
				}
			}
		}

		m_actionCompleted = true;
		CompleteAdditionalActions();
		m_mainAttack = null;
		m_aoeAttacks.Clear();
		m_mainEffectObject = null;
		m_aoeEffectObjects.Clear();
	}
}
