using UnityEngine;

/// <summary>
/// Blown away executor sets up a vfx wind particle and moves the units.
/// </summary>
[AddComponentMenu("AgeOfBooty/Executors/Blown Away")]
public class BlownAwayExecutor : MultiMoveExecutor
{
    [SerializeField]
    private GameObject m_particlePrefab;
    [SerializeField]
    private float m_windDelay = 0.5f;

    private GameObject m_particleInstance;
    private GameActionMove m_moveAction;
    private float m_delayTimer;

	/// <summary>
	/// Blown away will setup visual effects and move action.
	/// </summary>
	/// <param name="actions">The actions.</param>
	/// <remarks>
	/// Blown away executor sets up a vfx wind particle at the entities position.
	/// </remarks>
    public override void ExecuteAction(GameAction[] actions)
	{
		m_actionCompleted = false;
        m_moveAction = null;
        m_particleInstance = null;
        GameActionVFX vfx;
        this.GetActionsOfTypeAndStoreOthers(actions, out vfx, out m_moveAction);
        if (m_moveAction != null)
        {
            BaseEntity movingEntity = BaseEntity.GetEntityFromID(m_moveAction.m_moverID);
            BaseTile[] m_path = m_moveAction.m_currentPath.ToArray();
            // The wind effect is pushed 0.3 units outward from the world centre and faces the
            // first tile of the path, so the path must not be empty.
            m_particleInstance = GameObject.Instantiate(m_particlePrefab, movingEntity.transform.position + (movingEntity.transform.position - Singleton<HexWorld>.Instance.GetWorldCenter()).normalized * 0.3f, Quaternion.identity) as GameObject;
            m_particleInstance.transform.forward = m_path[0].transform.position - movingEntity.transform.position;
		}
		else
		{
            BaseTile vfxTile = Singleton<HexWorld>.Instance.Tiles[vfx.m_tileIndex];
            Vector3 directionFromCenter = (vfxTile.transform.position - Singleton<HexWorld>.Instance.GetWorldCenter()).normalized;
            m_particleInstance = GameObject.Instantiate(m_particlePrefab, vfxTile.transform.position, Quaternion.LookRotation(directionFromCenter)) as GameObject;
            // If there is no move, only the effect plays and its action is performed at once;
            // completion still waits for the wind delay.
            vfx.PerformVisualAction();
        }
        m_delayTimer = m_windDelay;
	}

    /// <summary>
    /// On CustomUpdate blown away will continue executing the action after a delay on the timer.
    /// </summary>
    public override void CustomUpdate()
    {
        // base.CustomUpdate runs only once the delay has run out, which is after
        // base.ExecuteAction has been called below on the frame the timer crosses zero.
        if ( m_delayTimer <= 0f )
        {
            base.CustomUpdate();

            if( m_actionCompleted && m_particleInstance != null)
            {
                Util.KillFXGracefullyIfPossible(m_particleInstance);
            }
        }

        float prevTimer = m_delayTimer;
        m_delayTimer -= Time.deltaTime;
        // This edge check fires exactly once, on the frame the timer crosses from positive to zero
        // or below.
        if (prevTimer > 0f && m_delayTimer <= 0f)
        {
            if (m_moveAction != null)
            {
                base.ExecuteAction(new GameAction[] { m_moveAction });
            }
            else
            {
                Util.KillFXGracefullyIfPossible(m_particleInstance);
                CompleteAdditionalActions();
                m_actionCompleted = true;
            }
        }
    }
    
    /// <summary>
    /// Skips to end of execution.
    /// </summary>
    public override void SkipToEnd()
    {
        // A timer of exactly 0 takes the else branch, so SkipToEnd completes the move directly
        // rather than through the base executor.
        if (m_delayTimer < 0f)
        {
            base.SkipToEnd();
        }
        else
        {
            if (m_moveAction != null)
            {
                m_moveAction.PerformVisualAction();
            }
            CompleteAdditionalActions();
            m_actionCompleted = true;
        }
        if (m_particleInstance != null)
        {
            Destroy(m_particleInstance);
        }
    }
    
    /// <summary>
    /// Kill particle gracefully.
    /// </summary>
    private void KillParticleGracefully()
    {
        FxHandle myFx = m_particleInstance.GetComponent<FxHandle>();
        if (myFx != null)
        {
            myFx.DieGracefully(5.0f);
        }
        else
        {
            Destroy(m_particleInstance);
        }
    }
}
