using UnityEngine;

/// <summary>
/// Bomb executor spawns a bomb effect at the target hex and resolves the attack after a time delay.
/// </summary>
[AddComponentMenu("AgeOfBooty/Executors/Bomb")]
public class BombExecutor : ActionExecutor
{
	[SerializeField]
	private GameObject m_effectPrefab;

	[SerializeField]
	private float m_delay = 1.0f;

	private GameObject m_effectInstance;
	private GameActionCombat m_combatAction;
	private GameActionVFX m_vfxAction;

	private float m_timer;

	/// <summary>
	/// Executes the action.
	/// </summary>
	/// <param name="actions">The actions.</param>
	public override void ExecuteAction(GameAction[] actions)
	{
		m_actionCompleted = false;
		m_combatAction = null;
		m_vfxAction = null;
		GetActionsOfTypeAndStoreOthers(actions, out m_vfxAction, out m_combatAction);

		BaseTile tile = null;
		Vector3 position = Vector3.zero;
		// If both actions are present, the combat branch runs second and sets the position and
		// rotation. At least one must be present, or tile stays null.
		if (m_vfxAction != null)
		{
			tile = Singleton<HexWorld>.Instance.Tiles[m_vfxAction.m_tileIndex];
			// The effect for a plain VFX action is placed at the target tile, using its rotation.
			position = tile.transform.position;
		}
		if (m_combatAction != null)
		{
			tile = m_combatAction.m_defenderTile;
			position = BaseEntity.GetEntityFromID(m_combatAction.m_defenderID).GetVisualPosition();
		}
		m_effectInstance = GameObject.Instantiate(m_effectPrefab, position, tile.transform.rotation) as GameObject;
		m_timer = m_delay;
	}

	/// <summary>
	/// Performs the custom update, checking the state of the action and attacking after a specified delay time.
	/// </summary>
	public override void CustomUpdate()
	{
		float prevTimer = m_timer;
		m_timer -= Time.deltaTime;

		if (prevTimer >= 0 && m_timer < 0)
		{
			if (m_combatAction != null)
			{
				// The coroutine runs on the GameManager, so destroying or disabling this object
				// does not stop the resolution.
				Singleton<GameManager>.Instance.StartCoroutine(HandleAttackResolution(m_combatAction));
			}
			if (m_vfxAction != null)
			{
				m_vfxAction.PerformVisualAction();
				CompleteAdditionalActions();
				m_actionCompleted = true;
			}
		}

		if (m_combatAction != null)
		{
			if (m_combatAction.VisualActionCompleted)
			{
				CompleteAdditionalActions();
				m_combatAction = null;
				m_actionCompleted = true;
			}
		}
	}

	/// <summary>
	/// Skips to the end of the execution (performing the attack effect).
	/// </summary>
	public override void SkipToEnd()
	{
		if (m_effectInstance != null)
		{
			Destroy(m_effectInstance);
		}
		if (m_combatAction != null)
		{
			if (!m_combatAction.VisualActionCompleted)
			{
				SkipAttackResolution(m_combatAction);
			}
		}
		if (m_vfxAction != null)
		{
			m_vfxAction.PerformVisualAction();
		}

		m_actionCompleted = true;
		CompleteAdditionalActions();
		m_vfxAction = null;
		m_combatAction = null;
		m_effectInstance = null;
	}
}
