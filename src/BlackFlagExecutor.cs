using System.Collections;
using UnityEngine;

/// <summary>
/// Performs use unit actions, creating black flag vfx.
/// </summary>
[AddComponentMenu("AgeOfBooty/Executors/Black Flag")]
public class BlackFlagExecutor : ActionExecutor
{
	[SerializeField]
	private GameObject m_vfxPrefab;
    [SerializeField]
    private float m_DelayDuration = 2.5f;

    private GameActionUseUnit[] useUnitActions = null;

    private GameObject m_vfxObject;

	/// <summary>
	/// Executes the action.
	/// </summary>
	/// <param name="actions">The actions.</param>
	/// <remarks>
	/// Creates the vfx prefab and plays it based off timing
	/// </remarks>
	public override void ExecuteAction( GameAction[] actions )
    {
		m_actionCompleted = false;
        useUnitActions = null;
		// The code below reads element 0 without a check, so at least one use unit action must be
		// present.
		useUnitActions = GetActionsOfTypeAndStoreOthers<GameActionUseUnit>(actions);

		if ( m_vfxPrefab != null )
		{
			// The effect sits on the tile's static blocker, so the unit's tile must have one.
			BaseTile tile = Singleton<HexWorld>.Instance.Tiles[BaseEntity.GetEntityFromID(useUnitActions[0].PrimaryEntityID).Tile.Index];
			m_vfxObject = (GameObject)GameObject.Instantiate( m_vfxPrefab, tile.StaticBlocker.GetTopHardpoint().position, tile.StaticBlocker.transform.rotation );
		}
		// The coroutine is started by name so that StopCoroutine with the same string can cancel
		// it in SkipToEnd.
		StartCoroutine("DelayForVFX");
    }

	/// <summary>
	/// Skips to the end of the execution.
	/// </summary>
	public override void SkipToEnd()
    {
		StopCoroutine("DelayForVFX");
		foreach ( GameActionUseUnit action in useUnitActions)
		{
			if (!action.VisualActionCompleted)
			{
				action.PerformVisualAction();
			}
		}
		if ( m_vfxObject != null )
		{
			GameObject.Destroy( m_vfxObject );
			m_vfxObject = null;
		}
		CompleteAdditionalActions();
		m_actionCompleted = true;
        useUnitActions = null;
    }

	/// <summary>
	/// Delays for VFX timing then handles changes in execution timings.
	/// </summary>
	private IEnumerator DelayForVFX()
    {
        yield return new WaitForSeconds( m_DelayDuration );

		foreach (GameActionUseUnit action in useUnitActions)
		{
			if (!action.VisualActionCompleted)
			{
				action.PerformVisualAction();
			}
		}

		if ( m_vfxObject != null )
		{
			GameObject.Destroy( m_vfxObject );
			m_vfxObject = null;
		}

		// Selection is advanced only in interactive mode, and only on the timed path; skipping
		// does not change selection.
		if (Singleton<GameManager>.Instance.Mode.InteractiveMode)
		{
			BaseEntity selectedUnit = BaseEntity.GetEntityFromID(useUnitActions[0].PrimaryEntityID);
			Singleton<GameManager>.Instance.SetNextSelected(selectedUnit.GetComponent<Unit>());
		}
		
		CompleteAdditionalActions();
        m_actionCompleted = true;
        useUnitActions = null;
    }
}
